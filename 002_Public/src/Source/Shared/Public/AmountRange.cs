/*
 * Holds a minimum and maximum amount. A range counts as set when either bound is positive.
 */
using System.Web.Script.Serialization;

namespace Shared.Public
{
	public struct AmountRange
    {
	    public decimal Min { get; set; }
	    public decimal Max { get; set; }

        /// <summary>
        /// Min 0 and Max 0 is not defined and prints "AmountRange(none)". ScriptIgnore leaves this
        /// property out of JavaScriptSerializer output.
        /// </summary>
        [ScriptIgnore]
        public bool IsDefined 
        { 
            get { return Min > 0 || Max > 0; } 
        }

        public override string ToString()
        {
            if (!IsDefined)
            {
// ReSharper disable LocalizableElement
                return "AmountRange(none)";
// ReSharper restore LocalizableElement
            }

// ReSharper disable LocalizableElement
            return string.Format("AmountRange({0} - {1})", Min, Max);
// ReSharper restore LocalizableElement
        }
    }
}
