/*
 * Builds an exception that writes fatal log entries while it is being constructed. Each
 * constructor that takes a message logs it after a prefix decoded at run time by
 * StringHelpers.DecodeBase64Unicode. When a context or inner exception is given, those are logged
 * too. The parameterless constructor logs nothing.
 */
using System;
using Quatevia.Common.Log;

namespace Quatevia.LEDDA.Common
{
    public class LeddaException : Exception
    {

        /// <summary>
        /// Writes three fatal entries in this order: message, Context, then the inner stack trace.
        /// </summary>
        public LeddaException(String message, Exception innerException, String Context)
            : base(message, innerException)
        {
            LogManager.fatal(StringHelpers.DecodeBase64Unicode("RQBYAEMARQBQAFQASQBPAE4AIAA6ACAA")+message);		 
            LogManager.fatal(StringHelpers.DecodeBase64Unicode("QwBPAE4AVABFAFgAVAAgADoAIAA=")+Context);		 
					// A null innerException adds a null trace rather than throwing.
					LogManager.fatal(StringHelpers.DecodeBase64Unicode("UwBUAEEAQwBLAF8AVABSAEEAQwBFACAAOgAgAA==")+(innerException != null ? innerException.StackTrace : null));	 		 
        }

	 //Quatevia.LEDDA.Common.LeddaException
	 public LeddaException()
		 : base()
	 {}
	 //Quatevia.LEDDA.Common.LeddaException
	 public LeddaException( string message)
		 : base(message)
	 {
            LogManager.fatal(StringHelpers.DecodeBase64Unicode("RQBYAEMARQBQAFQASQBPAE4AIAA6ACAA")+message);		 
	 }
	//Quatevia.LEDDA.Common.LeddaException
	 public  LeddaException(string message ,Exception inner)
		 :base(message,inner)
	 {
            LogManager.fatal(StringHelpers.DecodeBase64Unicode("RQBYAEMARQBQAFQASQBPAE4AIAA6ACAA")+message);		 
        LogManager.fatal(StringHelpers.DecodeBase64Unicode("UwBUAEEAQwBLAF8AVABSAEEAQwBFACAAOgAgAA==")+(inner != null ? inner.StackTrace : null));	 		 
	 }

    }// end class LEDDAException
} //end namespace
