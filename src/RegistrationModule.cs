/*
 * Names the exchange rate sources by display string and checks that a selection holds exactly one
 * of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxsaRen.ExchangeRateImport
{
    public static class RegistrationModule
    {
        public const string BankOfCanada = "Bank of Canada";
        public const string CommonwealthForeignExchange = "Commonwealth Foreign Exchange";
        public const string EuropeanCentralBank = "European Central Bank";
        public const string OpenExchangeRates = "Open Exchange Rates";
        public const string Yahoo = "Yahoo";

        /// <summary>
        /// True only when modules has exactly one element and it equals one of the five names,
        /// compared case-sensitively; an empty sequence or two valid names give false. A null
        /// modules throws from Count, and the sequence is enumerated twice, once by Count and once
        /// by First.
        /// </summary>
        public static bool IsValid(IEnumerable<String> modules) 
        {
            return
                modules.Count() == 1 &&
                new String[]
                {
                    BankOfCanada,
                    CommonwealthForeignExchange,
                    EuropeanCentralBank,
                    OpenExchangeRates,
                    Yahoo
                }.Contains(modules.First());
        }
    }
}
