/*
 * Holds the program's shared constants and small helpers: version and build strings, names of the
 * external tools, passkey and serial number generation and checks, base 9 conversion, and tables
 * mapping text keys to the mote emulator's enum values. The static readonly fields are set once
 * when the class is first used. The serial helpers share one layout, a nine digit number whose
 * first two digits are a mote number from 1 to 28 and whose last seven are a pallet number. The
 * passkey helpers share a six digit form, optionally split three and three by PASSKEY_SEPERATOR.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using MoteTestConfig2.Data;

namespace MoteTestConfig2
{
    public static class Constants
    {
        // Software Version
        public static readonly string SOFTWARE_VERSION = "2.0.9.5";
        /// <summary>
        /// Parses the build stamp held in SvnRevision and reformats it as month/day/year with a
        /// 12-hour clock and an AM/PM marker.
        /// </summary>
        public static readonly string BUILD_DATE = DateTime.Parse(SvnRevision.BUILD_DATE).ToString("MM/dd/yyyy hh:mm:ss tt") ?? "";
        /// <summary>
        /// Read from the assembly's metadata at run time, so it can differ from the hand-written
        /// SOFTWARE_VERSION above.
        /// </summary>
        public static readonly string ASSEMBLY_VERSION = typeof (Constants).Assembly.GetName().Version.ToString();
        // File Constants
        public static readonly string PATH_TO_EXE_DIRECTORY = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        public const string NRF_CLI_PROGRAMMER_FILE_NAME = "nrfjprog.exe";
        public const string GEN_MOTE_DB_FILE_NAME = "GenMoteDB.exe";
        /// <summary>
        /// Wildcard pattern that matches names beginning with Test and ending in .CSV.
        /// </summary>
        public const string TEST_CONFIG_SEARCH_PATTERN = "Test*.CSV";
        
        public const string MOTE_ADV_ID_PREFIX = "Dalderio_";
        /// <summary>
        /// Inserted after the third digit of a dashed passkey; it holds only spaces and a dash,
        /// which IsValidPassKey strips, so dashed passkeys still validate.
        /// </summary>
        public const string PASSKEY_SEPERATOR = " - ";
        // Device Work Constnatns
        public const int MAX_SEQ_NUMBER = 2880; // number of data points in a 24 hour test
        public const string DEBUG_MODE_STR = ""; // used to hide development features
        public const int DEFAULT_DATA_CHECK_START_TIME = 35; // Quite possibly wrong this is mmols,

        // Hex File Constants
        public const int NUM_POINTS_PER_FLASH_PAGE = 256;

        // To fix problems with popping when advertising sensor begins again
        public static int GetBootTimeMs(int pStartingSequenceNumber)
        {
            // A starting sequence number of zero keeps this 2000 ms default.
            var _bootTimeMs = 2000;

            if (pStartingSequenceNumber != 0)
            {
                // Scaled before truncating, e.g. 2880 gives 1.44, so 1440 ms, and 1999 gives 999 ms.
                _bootTimeMs = (int)((pStartingSequenceNumber / 2000.0) * 1000);
            }
            return _bootTimeMs;
        }

        /// <summary>
        /// Maps 0 to 9 to '0' to '9' and 10 upward to 'A' onward; Base10ToBase9 only passes
        /// remainders 0 to 8.
        /// </summary>
        private static char UIntToChar(uint Input)
        {
            if (Input >= 0 && Input <= 9)
                return (char)(Input + '0'); // decimal-valued numbers begin at '0'

            return (char)(Input - 10 + 'A');
        }

        private static uint CharToUInt(char c)
        {
            if (c >= '0' && c <= '9')
                return (uint)(c - '0');

            // Any character that is not a digit maps to a value of at least 10 or to uint.MaxValue,
            // which the base 9 check rejects.
            return c >= 'A' ? (uint)(c - 'A' + 10) : uint.MaxValue;
        }

        /// <summary>
        /// Reads right to left, weighting each digit by 9 raised to its distance from the end, so
        /// "12" gives 2 * 1 + 1 * 9 = 11; an empty string returns 0.
        /// </summary>
        public static uint Base9ToBase10(string pBase9)
        {
            uint _value = 0;
            int i = 0;
            uint _indexCount = 0;

            for (i = pBase9.Length - 1; i >= 0; i--)
            {
                // Any digit value of 9 or more, including a non-digit character, throws
                // ArgumentException.
                if (Constants.CharToUInt(pBase9[i]) >= 9)
                {
                    throw new ArgumentException("INPUT MUST BE IN BASE 9. "
                        + pBase9 + " is not base 9.");
                }
                _value += Constants.CharToUInt(pBase9[i]) * (uint)Math.Pow(9, _indexCount);
                _indexCount++;
            }

            return _value;
        }

        /// <summary>
        /// Takes remainders by 9, least significant first, then reverses them: 11 gives 2, then 1,
        /// so "21" becomes "12". An input of 0 skips the loop and returns an empty string.
        /// </summary>
        public static string Base10ToBase9(uint pBase10)
        {
            string _value = string.Empty;

            for (; pBase10 > 0; pBase10 /= 9)
            {
                _value += Constants.UIntToChar(pBase10 % 9).ToString();
            }


            char[] _charArray = _value.ToCharArray();
            Array.Reverse(_charArray);

            return new string(_charArray);

        }


        /// <summary>
        /// Returns a nine digit serial in the layout IsValidSerialNumber checks; Random.Next
        /// excludes its upper bound, so the pallet part runs from 0000001 to 9999998. For example 5
        /// and 123 give "050000123".
        /// </summary>
        public static string GetRandomSerialNumber()
        {
            Random _rand = new Random();

            // first num is 1 - 28
            var _firstNum = _rand.Next(1, 29).ToString().PadLeft(2, '0');
            var _secondNum = _rand.Next(1, 9999999).ToString().PadLeft(7, '0');

            return _firstNum + _secondNum;
        }

        
        

        /// <summary>
        /// Draws an evenly distributed value below 999999 by rejection sampling and pads it to six
        /// digits, split by PASSKEY_SEPERATOR unless pAddDashes is false; 42 becomes "000 - 042".
        /// </summary>
        public static string GetCryptoRandomPasskey(bool pAddDashes = true)
        {
            var bytes = new byte[4];
            const long max = 999999;

            using (var rng = new RNGCryptoServiceProvider())
            {
                uint scale;
                long partitionSize, fullRange;

                do
                {
                    rng.GetBytes(bytes);
                    scale = BitConverter.ToUInt32(bytes, 0);
                    fullRange = (long)uint.MaxValue + 1;
                    // 2^32 % 999999 is 971590, so draws at or above 4293995706, which is 4294 *
                    // 999999, are rejected and every residue is equally likely.
                    partitionSize = fullRange % max;

                } while (scale >= fullRange - partitionSize); // ensures even distribution

                if (pAddDashes)
                {
                    return (scale % max).ToString().PadLeft(6, '0').Insert(3, PASSKEY_SEPERATOR);
                }

                return (scale % max).ToString().PadLeft(6, '0');
            }
        }

        /// <summary>
        /// Integer division by ten million drops the last seven digits, so 50000123 gives mote 5.
        /// </summary>
        private static int GetMoteNumFromSerial(UInt64 pMoteSerialNumber)
       {
           return (int)(pMoteSerialNumber / 10000000);
       }

       /// <summary>
       /// Pads to nine digits and takes the seven after the first two, so 50000123 becomes
       /// "050000123" and yields pallet 123.
       /// </summary>
       private static int GetPalletSerialFromSerial(UInt64 pMoteSerialNumber)
       {
           var _padded = pMoteSerialNumber.ToString().PadLeft(9, '0');
           var _pallet = _padded.Substring(2, 7);
           return int.Parse(_pallet);
       }

       /// <summary>
       /// "050000123" passes; "000000123" fails because its mote number is 0, and text that does
       /// not parse as a UInt32 returns false rather than throwing.
       /// </summary>
       public static bool IsValidSerialNumber(string pSerialNumber)
       {
           UInt32 _moteSn;
           var _isValid = false;
           if(UInt32.TryParse(pSerialNumber, out _moteSn))
           {
               var _palletSn = GetPalletSerialFromSerial(_moteSn);
               var _moteNum = GetMoteNumFromSerial(_moteSn);

               if (_moteNum > 0
               && _moteNum <= 28
               && _palletSn > 0
               && _palletSn <= 9999999)
               {
                   _isValid = true;
               }
           }
           return _isValid;
       }

        /// <summary>
        /// Strips spaces and dashes before parsing, so "000 - 042" becomes "000042", parses to 42
        /// and passes the 999999 limit.
        /// </summary>
        public static bool IsValidPassKey(string pPasskey)
        {
            int _passkeyVal;
            var _isValid = false;
            if(int.TryParse(pPasskey.Replace(" ", "").Replace("-", ""), out _passkeyVal)
                && _passkeyVal <= 999999 )
            {
                _isValid = true;
            }
            return _isValid;
        }



        // Gen Mote DB Constants
        /// <summary>
        /// This list of error strings (index equals ErrorCode), are from the GenMoteDB
        /// command line application error codes. This will in time possibly replace the
        /// use of this Command Line Application.
        /// </summary>
         public static readonly List<string> GEN_MOTE_DB_ERROR_STRINGS = new List<string>()
        {
            /* 0  */"",
            /* 1  */"Missing Configuration File",
            /* 2  */"Configuration File Not Available",
            /* 3  */"Configuration File Format Error",
            /* 4  */"Configuration File Not Loaded",
            /* 5  */"Field Not Loaded",
            /* 6  */"Hex Not Created",
            /* 7  */"Field Format",
            /* 8  */"Data File Not Available",
            /* 9  */"Data File Format Error",
            /* 10 */"Cannot Create Output File",
            /* 11 */"Hex files not removed",
            /* 12 */"Invalid command line",
            /* 13 */"Missing Dev Board List",
            /* 14 */"Dev Board NOT found",
            /* 15 */"Dev Board List Locked",
            /* 16 */"Missing Application File",
            /* 17 */"Application Load Failed",
            /* 18 */"Database Load Failed",
            /* 19 */"Test Configuration Not Supported",
            /* 20 */"Invalid Mote Id in Config File",
            /* 21 */"Missing Last Sequence Number",
            /* 22 */"Invalid Command Line Argument",
            /* 23 */"No Points Loaded",
            /* 24 */"Page Missmatch. Number programmed did not match number expected."
        };

        /// <summary>
        /// These give the applications user mote specific information when there are errors 
        /// in the programming process. 
        /// </summary>
        public static readonly Dictionary<string, CGM_MathError_T> MOTE_EMULATOR_MATH_ERRORS = new Dictionary<string, CGM_MathError_T>()
        {
            { "INVALID_NUMBER",     CGM_MathError_T.INVALID_SEQUENCE_NUMBER_MATH_ERROR},
            { "INVALID_COUNTS",     CGM_MathError_T.ADC_COUNTS_MATH_ERROR},
            { "NULL_POINTER",       CGM_MathError_T.NULL_POINTER_MATH_ERROR},
            { "DIVIDE_BY_ZERO",     CGM_MathError_T.DIVIDE_BY_ZERO_MATH_ERROR},
            { "INVALID_PARAM",      CGM_MathError_T.INVALID_PARAMETER_MATH_ERROR}
        };


        public static readonly Dictionary<string, CGM_StabilityCheck_T> MOTE_EMULATOR_STABILITY_ERRORS = new Dictionary<string, CGM_StabilityCheck_T>()
        {
            { "NEG_NUM",             CGM_StabilityCheck_T.NEGATIVE_NUMBER_CHECK_ERROR},
            { "SHORT",               CGM_StabilityCheck_T.SHORT_DETECTED_ERROR},
            { "NO_BIAS",             CGM_StabilityCheck_T.NO_BIAS_VOLTAGE_ERROR}
        };


        public static readonly Dictionary<string, CGM_DataCheck_T> MOTE_EMULATOR_DATA_CHECK_ERRORS = new Dictionary<string, CGM_DataCheck_T>()
        {
            { "UNSTABLE_SENSOR",    CGM_DataCheck_T.UNSTABLE_SENSOR_ALERT_CONDITION},
            { "LOW_ALERT",          CGM_DataCheck_T.LOW_ALERT_CONDITION},
            { "HIGH_ALERT",         CGM_DataCheck_T.HIGH_ALERT_CONDITION},
            { "FALLING_ALERT",      CGM_DataCheck_T.FALLING_ALERT_CONDITION},
            { "RISING_ALERT",       CGM_DataCheck_T.RISING_ALERT_CONDITION},
            { "BELOW_RANGE",        CGM_DataCheck_T.BELOW_REPORTABLE_RANGE_ALERT_CONDITION},
            { "ABOVE_RANGE",        CGM_DataCheck_T.ABOVE_REPORTABLE_RANGE_ALERT_CONDITION},
            { "URGENT_LOW",         CGM_DataCheck_T.URGENT_LOW_ALERT_CONDITION},
            { "URGENT_LOW_SOON",    CGM_DataCheck_T.URGENT_SOON_LOW_ALERT_CONDITION},
            { "REPLACE_SENSOR",     CGM_DataCheck_T.REPLACE_SENSOR_ALERT_CONDITION}
        };


        /// <summary>
        /// Keys carry a _TARGET_RANGE suffix that the enum names lack, and the default comparer
        /// makes lookups case-sensitive.
        /// </summary>
        public static readonly Dictionary<string, CGM_Range_T> MOTE_EMULATOR_RANGE_ERRORS = new Dictionary<string, CGM_Range_T>()
        {
            { "NO_TARGET_RANGE",            CGM_Range_T.CGM_NO_RANGE},
            { "BELOW_TARGET_RANGE",         CGM_Range_T.CGM_BELOW_RANGE},
            { "IN_TARGET_RANGE",            CGM_Range_T.CGM_IN_RANGE},
            { "ABOVE_TARGET_RANGE",         CGM_Range_T.CGM_ABOVE_RANGE}
        };

    }
}
