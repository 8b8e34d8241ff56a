/*
 * Runs three native routines from a DLL (one that creates an archive, two that extract one) and
 * turns each routine's integer result into an exception. Every call passes the same Base64 literal
 * as the key, decoded by StringHelper just before the call, followed by the caller's paths. A
 * result of 0 returns normally. Each listed non-zero code throws an EchSecException whose message
 * is decoded the same way, and some messages have ZipName spliced in. EchSecException is a plain
 * Exception subclass, so callers can catch these failures by type.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using QUATEVIA.API.PP.UTILS;
using System.Security;

/// <summary>
/// Declared outside any namespace and marked internal, so only code in this assembly can call
/// DecodeBase64.
/// </summary>
class StringHelper
{
    #region methodes publiques
    internal static string DecodeBase64(string encoded)
    {
        // Convert.FromBase64String throws FormatException on malformed input, so a bad literal
        // fails when its case is reached rather than at load time.
        byte[] bytes = Convert.FromBase64String(encoded);
        // Encoding.Unicode reads the bytes as UTF-16 little-endian, two bytes per character, so
        // the literals must encode UTF-16 text, not UTF-8.
        return Encoding.Unicode.GetString(bytes, 0, bytes.Length);
    }
    #endregion
}


namespace QUATEVIA.API.PP.UTILS
{
    /// <summary>
    /// Classe de validation des fichiers SEC
    /// </summary>
    public class EchSec
    {
        #region Methodes privees
        /// <summary>
        /// No CharSet is given, so the String arguments are marshalled with the DllImport default,
        /// CharSet.Ansi, as narrow null-terminated strings. The int result is the status code that
        /// the public methods switch on.
        /// </summary>
        [DllImport("atihzip.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="extract_ficsec")]
        private static extern int ExtractFicSecNative(String key, String zipName, String folderName);
        /// <summary>
        /// Same as the plain extraction entry point but with a fourth path, which the public
        /// overload fills from its TempDir argument.
        /// </summary>
        [DllImport("atihzip.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "extract_ficsec_tmp")]
        private static extern int ExtractFicSecTmpNative(String key, String zipName, String folderName, String tempDir);
        /// <summary>
        /// All files to pack go in one string, and the tests join several full paths with ';'.
        /// </summary>
        [DllImport("atihzip.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="creer_ficsec")]
        private static extern int CreateFicSecNative(String key, String zipName, String filesToZip);
        #endregion
        #region Methodes
        /// <summary>
        /// Création du fichiers SEC
        /// </summary>
        public void CreateFicSec(string ZipName, string FilesToZip)
        {
            
                // There is no try/catch, so a missing DLL or entry point surfaces as the runtime's
                // DllNotFoundException or EntryPointNotFoundException, not as EchSecException.
                int result = CreateFicSecNative(StringHelper.DecodeBase64("NABDAEMAMQBBADgAOABDAC0AMgAwADcAQQAtADQANQAzADgALQA4ADcARQBEAC0ANQA0ADQANgBFADUAMwA5ADMANwAzADMA"), ZipName, FilesToZip);
                // Only codes 0 to 7 have cases here, so any other value leaves the switch and the
                // method returns as if it had succeeded.
                switch (result)
                {
                    case 0:
                        //OK;
                        break;
                    case 1:
                        // Messages stay Base64-encoded in the binary and are decoded only on the
                        // path that throws them.
                        throw new EchSecException(StringHelper.DecodeBase64("UABSAE8ARABJAEQAIABpAG4AYwBvAHIAcgBlAGMAdAAgAHAAbwB1AHIAIAB1AHQAaQBsAGkAcwBhAHQAaQBvAG4AIABkAGUAIABsACcA6QBjAGgAYQBuAGcAZQAgAHMA6QBjAHUAcgBpAHMA6QBlAA=="));
                    case 2:
                        throw new EchSecException(StringHelper.DecodeBase64("UAByAG8AYgBsAOgAbQBlACAAZABlACAAYwBvAG0AcAByAGUAcwBzAGkAbwBuACAAZABlAHMAIABmAGkAYwBoAGkAZQByAHMAIAB0AGUAbQBwAG8AcgBhAGkAcgBlAHMA"));
                    case 3:
                        throw new EchSecException(StringHelper.DecodeBase64("UAByAG8AYgBsAOgAbQBlACAAZABlACAAZADpAGMAbwBtAHAAcgBlAHMAcwBpAG8AbgAgAGQAZQBzACAAZgBpAGMAaABpAGUAcgBzACAAdABlAG0AcABvAHIAYQBpAHIAZQBzAA=="));
                    case 4:
                        // The message is built as decoded prefix, then ZipName, then decoded
                        // suffix. The same suffix literal closes every message that embeds ZipName
                        // in all three methods.
                        throw new EchSecException(StringHelper.DecodeBase64("UAByAG8AYgBsAOgAbQBlACAAZABlACAAbABlAGMAdAB1AHIAZQAgAGQAdQAgAGMAbwBuAHQAZQBuAHUAIABkAGUAIABbAA==") + ZipName + StringHelper.DecodeBase64("XQA="));
                    case 5:
                        throw new EchSecException(StringHelper.DecodeBase64(""));
                    case 6:
                        throw new EchSecException(StringHelper.DecodeBase64(""));
                    case 7:
                        throw new EchSecException(StringHelper.DecodeBase64("UAByAG8AYgBsAOgAbQBlACAAZABlACAAcAByAG8AZAB1AGMAdABpAG8AbgAgAGQAdQAgAGYAaQBjAGgAaQBlAHIAIABbAA==") + ZipName + StringHelper.DecodeBase64("XQA="));
                }
          
        }
        /// <summary>
        /// Extraction du fichier SEC
        /// </summary>
        public void ExtractFicSec(string ZipName, string FolderName)
        {
                // Same key literal as CreateFicSec, with FolderName as the extraction target.
                int result = ExtractFicSecNative(StringHelper.DecodeBase64("NABDAEMAMQBBADgAOABDAC0AMgAwADcAQQAtADQANQAzADgALQA4ADcARQBEAC0ANQA0ADQANgBFADUAMwA5ADMANwAzADMA"), ZipName, FolderName);
                // Extraction maps codes 0 to 8, one more than creation. Codes 2 and 3 use
                // different literals from the creation switch, so the same code can mean different
                // things in the two methods.
                switch (result)
                {
                    case 0:
                        //OK
                        break;
                    case 1:
                        throw new EchSecException(StringHelper.DecodeBase64("UABSAE8ARABJAEQAIABpAG4AYwBvAHIAcgBlAGMAdAAgAHAAbwB1AHIAIAB1AHQAaQBsAGkAcwBhAHQAaQBvAG4AIABkAGUAIABsACcA6QBjAGgAYQBuAGcAZQAgAHMA6QBjAHUAcgBpAHMA6QBlAA=="));
                    case 2:
                        throw new EchSecException(StringHelper.DecodeBase64("UAByAG8AYgBsAOgAbQBlACAAZABlACAAZADpAGMAbwBtAHAAcgBlAHMAcwBpAG8AbgAgAGQAdQAgAGYAaQBjAGgAaQBlAHIAIABbAA==") + ZipName + StringHelper.DecodeBase64("XQA="));
                    case 3:
                        throw new EchSecException(StringHelper.DecodeBase64("UAByAG8AYgBsAOgAbQBlACAAZABlACAAZADpAGMAbwBtAHAAcgBlAHMAcwBpAG8AbgAgAGQAdQAgAGMAbwBuAHQAZQBuAHUAIABkAGUAIABbAA==") + ZipName + StringHelper.DecodeBase64("XQA="));
                    case 4:
                        throw new EchSecException(StringHelper.DecodeBase64("UAByAG8AYgBsAOgAbQBlACAAZABlACAAbABlAGMAdAB1AHIAZQAgAGQAdQAgAGMAbwBuAHQAZQBuAHUAIABkAGUAIABbAA==") + ZipName + StringHelper.DecodeBase64("XQA="));
                    case 5:
                        throw new EchSecException(StringHelper.DecodeBase64(""));
                    case 6:
                        throw new EchSecException(StringHelper.DecodeBase64(""));
                    case 7:
                        throw new EchSecException(StringHelper.DecodeBase64("") + ZipName + StringHelper.DecodeBase64("XQAgAGkAbgBjAG8AcgByAGUAYwB0AGUAIAAoAGYAaQBjAGgAaQBlAHIAIABtAG8AZABpAGYAaQDpACAAbwB1ACAAbgBvAG4AIABpAHMAcwB1ACAAZABlACAAbAAnAEEAVABJAEgAKQA="));
                    case 8:
                        throw new EchSecException(StringHelper.DecodeBase64("UAByAG8AYgBsAOgAbQBlACAAZAAnAGUAeAB0AHIAYQBjAHQAaQBvAG4AIABkAHUAIABmAGkAYwBoAGkAZQByACAAWwA=") + ZipName + StringHelper.DecodeBase64("XQA="));

                }
        }
        /// <summary>
        /// Extraction du fichier SEC
        /// </summary>
        public void ExtractFicSec(string ZipName, string FolderName, string TempDir)
        {
            
                // Differs from the two-argument overload only in the native entry point and the
                // extra TempDir path.
                int result = ExtractFicSecTmpNative(StringHelper.DecodeBase64("NABDAEMAMQBBADgAOABDAC0AMgAwADcAQQAtADQANQAzADgALQA4ADcARQBEAC0ANQA0ADQANgBFADUAMwA5ADMANwAzADMA"), ZipName, FolderName, TempDir);
                // Each case throws the same message literal as the matching case of the
                // two-argument overload, so callers can handle both overloads alike.
                switch (result)
                {
                    case 0:
                        //OK
                        break;
                    case 1:
                        throw new EchSecException(StringHelper.DecodeBase64("UABSAE8ARABJAEQAIABpAG4AYwBvAHIAcgBlAGMAdAAgAHAAbwB1AHIAIAB1AHQAaQBsAGkAcwBhAHQAaQBvAG4AIABkAGUAIABsACcA6QBjAGgAYQBuAGcAZQAgAHMA6QBjAHUAcgBpAHMA6QBlAA=="));
                    case 2:
                        throw new EchSecException(StringHelper.DecodeBase64("UAByAG8AYgBsAOgAbQBlACAAZABlACAAZADpAGMAbwBtAHAAcgBlAHMAcwBpAG8AbgAgAGQAdQAgAGYAaQBjAGgAaQBlAHIAIABbAA==") + ZipName + StringHelper.DecodeBase64("XQA="));
                    case 3:
                        throw new EchSecException(StringHelper.DecodeBase64("UAByAG8AYgBsAOgAbQBlACAAZABlACAAZADpAGMAbwBtAHAAcgBlAHMAcwBpAG8AbgAgAGQAdQAgAGMAbwBuAHQAZQBuAHUAIABkAGUAIABbAA==") + ZipName + StringHelper.DecodeBase64("XQA="));
                    case 4:
                        throw new EchSecException(StringHelper.DecodeBase64("UAByAG8AYgBsAOgAbQBlACAAZABlACAAbABlAGMAdAB1AHIAZQAgAGQAdQAgAGMAbwBuAHQAZQBuAHUAIABkAGUAIABbAA==") + ZipName + StringHelper.DecodeBase64("XQA="));
                    case 5:
                        throw new EchSecException(StringHelper.DecodeBase64(""));
                    case 6:
                        throw new EchSecException(StringHelper.DecodeBase64(""));
                    case 7:
                        throw new EchSecException(StringHelper.DecodeBase64("") + ZipName + StringHelper.DecodeBase64("XQAgAGkAbgBjAG8AcgByAGUAYwB0AGUAIAAoAGYAaQBjAGgAaQBlAHIAIABtAG8AZABpAGYAaQDpACAAbwB1ACAAbgBvAG4AIABpAHMAcwB1ACAAZABlACAAbAAnAEEAVABJAEgAKQA="));
                    case 8:
                        throw new EchSecException(StringHelper.DecodeBase64("UAByAG8AYgBsAOgAbQBlACAAZAAnAGUAeAB0AHIAYQBjAHQAaQBvAG4AIABkAHUAIABmAGkAYwBoAGkAZQByACAAWwA=") + ZipName + StringHelper.DecodeBase64("XQA="));
                }
        }
        #endregion
    }

    /// <summary>
    /// Classe de gestion des erreurs SEC
    /// </summary>
    public class EchSecException : Exception
    {
        #region Constructeurs 

        /// <summary>
        /// Adds no members of its own, so handlers can tell these failures apart only by type and
        /// by Message.
        /// </summary>
        public EchSecException() { }
        public EchSecException(string message) : base(message) { }
        public EchSecException(string message, Exception inner) : base(message, inner) { }
       
        #endregion
    }

}
