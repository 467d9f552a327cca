/*
 * Reads HTTP response headers: a case-insensitive lookup by name, and the file name of an
 * octet-stream attachment.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;

namespace IxsaRen.ExchangeRateImport.Extensions
{
	[DebuggerStepThrough]
	public static class HttpExtensions
	{
		public static IEnumerable<string> GetValuesOrDefault(this HttpResponseHeaders headers, string headerName)
		{
			// An unmatched name yields a default pair whose Value is null, so a missing header
			// returns null.
			return headers.FirstOrDefault(h => h.Key.Equals(headerName, StringComparison.OrdinalIgnoreCase)).Value;
		}

		public static string GetAttachmentName(this HttpResponseMessage response)
		{
			// A missing content type or disposition throws, and the empty catch turns that into a
			// null result.
			try
			{
				if (response.Content.Headers.ContentType.MediaType.Equals("application/octet-stream", StringComparison.OrdinalIgnoreCase)
				&& response.Content.Headers.ContentDisposition.DispositionType.Equals("attachment", StringComparison.OrdinalIgnoreCase))
				{
					return response.Content.Headers.ContentDisposition.FileName;
				}
			}
			catch {}
			return null;
		}
	}
}
