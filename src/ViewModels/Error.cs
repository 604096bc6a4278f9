/*
 * Holds error and sub-error records as plain data: Error and SubError expose properties, while
 * ErrorList and SubErrorList carry matching values as public fields.
 */
using System;

namespace TellaRio.ViewModels
{
    public class Error
    {
        public string Code { get; set; }
        public string sError { get; set; }
        public string Description { get; set; }
        public char Type { get; set; }
    }

    public class ErrorList
    {
        public string Code;
        public string Description;
        public char Type;
        /// <summary>
        /// Sub-errors are kept here as one string, not as a list of SubErrorList objects.
        /// </summary>
        public string SubErrors;
    }

    public class SubError
    {
        public string SubCode { get; set; }
        public string Description { get; set; }
        public string Code { get; set; }
    }


    public class SubErrorList
    {
        public string Code;
        public string SubCode;
        public string Description;
    }

}
