using System.Linq;
using System.Text.RegularExpressions;
using System;

namespace Fenvalor.Application.RWAdmin.Common
{
    /// <summary>
    /// This Class is Used For calculate IP Netmask Related Info
    /// </summary>
    public class IPHelper
    {
        //These are used to transmit the start and end IP
        public static byte[] beginIP;
        public static byte[] endIP;

        /// <summary>
        /// This function is Used to Check Validity Of IP
        /// </summary>
        /// <param name="given_IP"></param>
        /// <returns></returns>
        public static bool isIPSyntaxValid(string given_IP)
        {
            Regex _regEx = new Regex(@"^\A(([0-9]|[1-9][0-9]|1[0-9]{1,2}|2([0-4][0-9]|5[0-5]))\.){3}([0-9]|[1-9][0-9]|1[0-9]{1,2}|2([0-4][0-9]|5[0-5]))$");
            if (_regEx.IsMatch(given_IP))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// This Function is used to convert Prefix Length to Netmask
        /// </summary>
        /// <param name="given_PrefixLength"></param>
        /// <returns></returns>
        public static string ConvertPrefixLengthToNetmask(int given_PrefixLength)
        {
            string _binaryNetmask = convertPrefixLengthToBinaryNetmask(given_PrefixLength);
            string _netmask = convertBinaryStringToIP(_binaryNetmask);
            return _netmask;
        }

        // Convert Prefix Length to Binary Netmask
        private static string convertPrefixLengthToBinaryNetmask(int given_PrefixLength)
        {
            string _binaryNetmask = "";
            int _i = 0;
            // Values above 32 give a string longer than 32 bits, and only the first 32 are read.
            while (_i < given_PrefixLength)
            {
                _binaryNetmask = _binaryNetmask.Insert(0, "1");
                _i += 1;
            }
            _binaryNetmask = _binaryNetmask.PadRight(32, '0');
            return _binaryNetmask;
        }

        // Convert Binary String to IP
        private static string convertBinaryStringToIP(string binaryString)
        {
            string _ip = "";
            _ip += Convert.ToString(convertBinaryStringToInt(binaryString.Substring(0, 8)));
            _ip += ".";
            _ip += Convert.ToString(convertBinaryStringToInt(binaryString.Substring(8, 8)));
            _ip += ".";
            _ip += Convert.ToString(convertBinaryStringToInt(binaryString.Substring(16, 8)));
            _ip += ".";
            _ip += Convert.ToString(convertBinaryStringToInt(binaryString.Substring(24, 8)));
            return _ip;
        }

        // convert Binary to Decimal
        private static long convertBinaryStringToInt(string binaryString)
        {
            long _result = 0;
            char[] _arrayOfChars = binaryString.ToCharArray();
            var _length = _arrayOfChars.Length;
            for (int _i = 0; _i < _length; _i++)
            {
                if (_arrayOfChars[_i] == '1')
                {
                    // Each '1' adds the power of two for its position, so "11000000" gives 192.
                    _result += (long)(Math.Pow(2, _length - _i - 1));
                }
            }
            return _result;
        }

        /// <summary>
        /// This function is Used to check Validity Of Netmask
        /// </summary>
        /// <param name="given_Netmask"></param>
        /// <returns></returns>
        public static bool isIPNetmaskValid(string given_Netmask)
        {
            // The input must parse as an address first, because the conversion below splits and
            // parses each octet.
            if (!isIPSyntaxValid(given_Netmask))
            {
                return false;
            }
            else
            {
                string _binaryNetmask = convertIPToBinaryString(given_Netmask);
                // A valid mask is a run of ones then zeros; any "01" means a one after a zero, and
                // all zeros is rejected.
                if (_binaryNetmask.Contains("01") | !_binaryNetmask.Contains("1"))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// This function Is Used to convert Net Mask to Prefix Length
        /// </summary>
        /// <param name="given_Netmask"></param>
        /// <returns></returns>
        public static int ConvertNetmaskToPrefixLength(string given_Netmask)
        {
            string _binaryNetmask = convertIPToBinaryString(given_Netmask);
            int _prefixLength = ConvertBinaryNetmaskToPrefixLength(_binaryNetmask);
            return _prefixLength;
        }

        // Convert IP to Binary
        private static string convertIPToBinaryString(string given_IP)
        {
            string _binaryIP = "";
            string[] _ipPartsAsStrings = given_IP.Split('.');
            foreach (string _partAsString in _ipPartsAsStrings)
            {
                string _binaryStringPart = convertIntToBinaryString(Int32.Parse(_partAsString)).PadLeft(8, '0');
                _binaryIP += _binaryStringPart;
            }
            return _binaryIP;
        }

        // Convert Binary Net Mask to Prefix Length
        private static int ConvertBinaryNetmaskToPrefixLength(string given_BinaryNetmask)
        {
            int _prefixLength = given_BinaryNetmask.TrimEnd('0').Length;
            return _prefixLength;
        }

        // Convert Int To Binary
        private static string convertIntToBinaryString(int given_int)
        {
            string _binaryString = "";
            // Builds the bits from least significant upward; 0 yields "0" and 1 yields "1".
            while (given_int > 1)
            {
                if (given_int % 2 == 1)
                {
                    _binaryString = _binaryString.Insert(0, "1");
                }
                else
                {
                    _binaryString = _binaryString.Insert(0, "0");
                }
                given_int /= 2;
            }
            if (given_int == 1)
            {
                _binaryString = _binaryString.Insert(0, "1");
            }
            else
            {
                _binaryString = _binaryString.Insert(0, "0");
            }

            return _binaryString;
        }

        /// <summary>
        /// This function is Used to get first and last IP addresses from ip and subnet
        /// </summary>
        /// <param name="ipRange"></param>
        /// <returns></returns>
        public static bool TryParseCIDRNotation(string ipRange)
        {
            // Expects "address/prefix"; any other number of '/' parts returns false, but bad
            // numbers throw.
            string[] _parts = ipRange.Split('/');
            if (_parts.Length != 2) return false;
            byte _suffix = byte.Parse(_parts[1]);
            UInt32 _ipInNumber = 0;
            string[] _stringIPParts = _parts[0].Split('.');
            for (int _i = 0; _i < 4; _i++)
            {
                _ipInNumber <<= 8;
                _ipInNumber += UInt32.Parse(_stringIPParts[_i]);
            }
            // A suffix of 24 leaves 8 host bits.
            byte _hostLength = (byte)(32 - _suffix);
            UInt32 _ipHostStartingInNumber = (_ipInNumber >> _hostLength) << _hostLength;
            UInt32 _broadcastIPInNumber = _ipHostStartingInNumber >> _hostLength;
            // Shifts in one bit per host bit, so the /24 example ends at 192.168.1.255.
            for (int _i = 0; _i < _hostLength; _i++)
                _broadcastIPInNumber = (_broadcastIPInNumber << 1) + 1;

            // Results are left in the shared static fields, so a second call overwrites the first.
            beginIP = new byte[4];
            endIP = new byte[4];
            for (int _i = 0; _i < 4; _i++)
            {
                // Takes the most significant byte first, so index 0 holds the first octet.
                beginIP[_i] = (byte)((_ipHostStartingInNumber >> (3 - _i) * 8) & (UInt32)255);
                endIP[_i] = (byte)((_broadcastIPInNumber >> (3 - _i) * 8) & (UInt32)255);
            }
            return true;
        }
    }
}
