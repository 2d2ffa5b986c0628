/*
 * Carries the outcome of a REST call: HTTP status, success flag, server error code, message,
 * exception and typed result. The implicit conversion to ServiceResponse<object> lets a typed
 * response be returned where an untyped one is declared, as the sync task services do.
 */
using System;
using System.Net;
using Newtonsoft.Json;

namespace CalveLix.Shared.Api
{
    public class ServiceResponse<T>
    {
        #region Public Properties

        public int HttpStatusCode { get; set; }

        public HttpStatusCode HttpStatus { get; set; }

        public bool Success { get; set; }

        public int ErrorCode { get; set; }

        public T Result { get; set; }

        public string Message { get; set; }

        public Exception Error { get; set; }

        #endregion

        #region Public Methods

        public override string ToString()
        {
            // Braces are doubled so they appear literally. A null Result or Error becomes empty
            // text in the output.
            return string.Format(
                "{{ \"HttpStatusCode\":{0},\"HttpStatus\":{1},\"Success\":{2},\"ErrorCode\":{3},\"Message\":\"{4}\",\"Result\":{5},\"Error\":\"{6}\" }}",
                HttpStatusCode, HttpStatus, Success, ErrorCode, Message, Result?.ToString(), Error?.Message);
        }

        public static implicit operator ServiceResponse<object>(ServiceResponse<T> x)
        {
            // Copies every field. A value-type Result is boxed, so a bool response becomes an
            // object holding true or false.
            return new ServiceResponse<object>
            {
                Error = x.Error,
                ErrorCode = x.ErrorCode,
                HttpStatus = x.HttpStatus,
                HttpStatusCode = x.HttpStatusCode,
                Message = x.Message,
                Success = x.Success,
                Result = x.Result
            };
        }

        #endregion
    }
}
