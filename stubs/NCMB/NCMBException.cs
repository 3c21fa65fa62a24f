// Stands in for the NCMB SDK's NCMBException: the error a data store call ends in ("1" is a network error).
using System;

namespace NCMB {
	public class NCMBException : Exception {
		public const string INCORRECT_PASSWORD = "E401002";

		public string ErrorCode { get; private set; }
		public string ErrorMessage { get; private set; }

		internal NCMBException(string errorCode, string errorMessage) : base(errorMessage) {
			ErrorCode = errorCode;
			ErrorMessage = errorMessage;
		}
	}
}
