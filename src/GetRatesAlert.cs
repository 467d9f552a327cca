/*
 * Holds an alert message and whether it is a registration reminder; both are set only by the
 * constructor.
 */
namespace IxsaRen.ExchangeRateImport {
    public class GetRatesAlert {

        public GetRatesAlert(string message, bool isRegistrationReminder) {

            this.IsRegistrationReminder = isRegistrationReminder;
            this.Message = message;
        }

        public bool IsRegistrationReminder { get; private set; }

        public string Message { get; private set; }
    }
}
