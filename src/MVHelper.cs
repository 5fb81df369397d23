/*
 * Gathers static helpers used across the app: per-meter settings kept as JSON files, XML and JSON
 * serialization, hex, binary and float text conversions, a reversible character encoding with a
 * checksum, decimal-point formatting of readings, and WinForms thread and event utilities.
 * Per-meter settings flow from the Update methods through GetConfigSettings and ReadConfig, or
 * straight to WriteConfig, and both file methods resolve the same folder under local application
 * data named by the CompanyName setting. Files are named by a stem such as "Meter05.json"; Int32
 * callers get that stem by two-digit formatting, so string callers reach the same file only when
 * they pass the same form. The class holds no state; each call reads or writes the file anew.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization.Json;
using System.ComponentModel;
using System.Windows.Forms;
using System.Configuration;
using Microsoft.VisualBasic;
using StringExtensions;

namespace MeterView
{
    public static class MVHelper
    {

        public static void ShowConfig()
        {
            foreach (string key in System.Configuration.ConfigurationManager.AppSettings)
            {
                string settingValue = System.Configuration.ConfigurationManager.AppSettings[key];
            }
        }
        /// <summary>
        /// Edits the executable's appSettings file (ConfigurationUserLevel.None), not the per-meter
        /// JSON files that the rest of this class uses.
        /// </summary>
        public static void ClearConfigSetting(string settingName)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // Only the named setting is removed; the others stay.
            config.AppSettings.Settings.Remove(settingName);
            // ForceSave writes the section even when no change is detected, so the removal reaches
            // the file.
            config.AppSettings.SectionInformation.ForceSave = true;
            config.Save(ConfigurationSaveMode.Modified);
            // RefreshSection drops the cached appSettings, so the next
            // ConfigurationManager.AppSettings read sees the removal.
            ConfigurationManager.RefreshSection("appSettings");
        }

        /// <summary>
        /// Meter 5 reads "Meter05.json". With no file the relay mode falls back to the string
        /// "True"; a file that fails to parse throws from ReadConfig, since nothing here catches
        /// it.
        /// </summary>
        public static String GetRelayStatus(Int32 meterId)
        {
            ConfigSettings thisConfig = MVHelper.GetConfigSettings("Meter" + meterId.ToString("00"));
            if (thisConfig != null)
            {
                return thisConfig.UISettings.RelayMode;
            }
            return "True";
        }

        /// <summary>
        /// settingValue is a whole ConfigSettings object as JSON, and it replaces the meter's file.
        /// JSON that deserializes to null writes default settings instead. Parsing runs before the
        /// try, so malformed JSON throws to the caller rather than showing the message box.
        /// </summary>
        public static void UpdateConfigSetting(Int32 meterId, String settingValue)
        {
            ConfigSettings thisConfig = MVHelper.FromJSON<ConfigSettings>(settingValue);
            if (thisConfig == null)
            {
                MVHelper.WriteConfig("Meter" + meterId.ToString("00"), new ConfigSettings());
                return;
            }
            // WriteConfig swallows IOException itself, so this box appears only for other
            // failures, such as serialization or access errors.
            try
            {
                MVHelper.WriteConfig("Meter" + meterId.ToString("00"), thisConfig);
            }
            catch (Exception x)
            {
                System.Windows.Forms.MessageBox.Show("Exception caught attempting to retrieve configuration settings", "MeterView 3", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sets one named setting through the ConfigSettings indexer. Here meterId is the file name
        /// stem, such as "Meter05", not a number. A meter with no saved file starts from the
        /// default settings.
        /// </summary>
        public static void UpdateConfig(String meterId, String settingName, String settingValue)
        {
            ConfigSettings thisConfig = MVHelper.GetConfigSettings(meterId) ?? new ConfigSettings();
            thisConfig[settingName] = settingValue;
            try
            {
                MVHelper.WriteConfig(meterId, thisConfig);
            }
            catch (Exception x)
            {
                System.Windows.Forms.MessageBox.Show("Exception caught attempting to retrieve configuration settings", "MeterView 3", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Replaces the meter's file with config exactly as given; nothing is merged with the saved
        /// settings.
        /// </summary>
        public static void UpdateConfig(String meterId, ConfigSettings config)
        {
            try
            {
                MVHelper.WriteConfig(meterId, config);
            }
            catch (Exception x)
            {
                System.Windows.Forms.MessageBox.Show("Exception caught attempting to retrieve configuration settings", "MeterView 3", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Unlike the string overload, failures in the indexer also land in the message box,
        /// because it runs inside the try. A meter with no saved file starts from the default
        /// settings.
        /// </summary>
        public static void UpdateConfigSetting(Int32 meterId, String settingName, String settingValue)
        {
            ConfigSettings thisConfig = MVHelper.GetConfigSettings("Meter" + meterId.ToString("00")) ?? new ConfigSettings();
            try
            {
                thisConfig[settingName] = settingValue;
                MVHelper.WriteConfig("Meter" + meterId.ToString("00"), thisConfig);
            }
            catch (Exception x)
            {
                System.Windows.Forms.MessageBox.Show("Exception caught attempting to retrieve configuration settings", "MeterView 3", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// A thin wrapper over ReadConfig; null means that no file exists for that stem.
        /// </summary>
        public static ConfigSettings GetConfigSettings(String meterId)
        {
            return MVHelper.ReadConfig(meterId);
        }

        /// <summary>
        /// Saves settings as DataContract JSON in the CompanyName folder under local application
        /// data, as meterId plus ".json", creating the folder on first use. FileMode.Create
        /// truncates any existing file, so every save replaces the whole object. An IOException
        /// while creating or writing is swallowed here, so callers see only other exception types.
        /// </summary>
        public static void WriteConfig(string meterId, ConfigSettings settings)
        {
          String rootDir = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                              + "\\" + MeterView.Properties.Settings.Default.CompanyName;
            try
            {
                if (!System.IO.Directory.Exists(rootDir))
                {
                    System.IO.Directory.CreateDirectory(rootDir);
                }

                string configFilePath = System.IO.Path.Combine(rootDir, meterId + ".json");
                using (var stream = new FileStream(configFilePath, FileMode.Create, FileAccess.Write))
                {
                    DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ConfigSettings));
                    serializer.WriteObject(stream, settings);
                }

            }
            catch (System.IO.IOException) { }
        }

        /// <summary>
        /// Reads the file that WriteConfig produced for the same stem and returns null when it does
        /// not exist. A file that exists but holds invalid JSON, or is locked, throws to the caller
        /// because there is no catch.
        /// </summary>
        public static ConfigSettings ReadConfig(string meterId)
        {
          string rootDir = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), MeterView.Properties.Settings.Default.CompanyName);
            string configFilePath = Path.Combine(rootDir, meterId + ".json");

            if (System.IO.File.Exists(configFilePath))
            {
                using (var stream = new FileStream(configFilePath, FileMode.Open, FileAccess.Read))
                {
                    DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ConfigSettings));
                    return (ConfigSettings)serializer.ReadObject(stream);
                }
            }
            return null;

        }

        /// <summary>
        /// XML-serializes value with XmlSerializer, unindented and with a declaration. Because the
        /// XmlWriter wraps a StringWriter, the declaration names the StringWriter's UTF-16
        /// encoding, not the UTF-8 set here.
        /// </summary>
        public static string Serialize<T>(T value)
        {

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = Encoding.UTF8;
            settings.Indent = false;
            settings.OmitXmlDeclaration = false;

            XmlSerializer xmlserializer = new XmlSerializer(typeof(T));

            using (StringWriter textWriter = new StringWriter())
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(textWriter, settings))
                {
                    xmlserializer.Serialize(xmlWriter, value );
                }
                // The text is read only after the inner using has disposed the XmlWriter, which
                // flushes any buffered output first.
                return textWriter.ToString();
            }
        }

        /// <summary>
        /// The inverse of Serialize. Null or empty text gives default(T), which is null for
        /// reference types; malformed XML makes XmlSerializer throw InvalidOperationException.
        /// </summary>
        public static T Deserialize<T>(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return default(T);
            }

            XmlSerializer xmlserializer = new XmlSerializer(typeof(T));
            XmlReaderSettings settings = new XmlReaderSettings();
            // No settings need modifying here

            using (StringReader textReader = new StringReader(xml))
            {
                using (XmlReader xmlReader = XmlReader.Create(textReader, settings))
                {
                    return (T)xmlserializer.Deserialize(xmlReader);
                }
            }
        }

        /// <summary>
        /// The extension form of XML serialization, through the StringWriter overload of ToXml,
        /// with XmlSerializer's default formatting.
        /// </summary>
        public static string ToXmlString<T>(this T input)
        {
            using (var writer = new StringWriter())
            {
                input.ToXml(writer);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Both ToXml overloads build the serializer from the compile-time type T, not from
        /// objectToSerialize.GetType().
        /// </summary>
        public static void ToXml<T>(this T objectToSerialize, Stream stream)
        {
            new XmlSerializer(typeof(T)).Serialize(stream, objectToSerialize);
        }

        public static void ToXml<T>(this T objectToSerialize, StringWriter writer)
        {
            new XmlSerializer(typeof(T)).Serialize(writer, objectToSerialize);
        }

        /// <summary>
        /// Gives uppercase hex with no padding: 10 gives "A", 255 gives "FF", and -1 gives
        /// "FFFFFFFF", because int formatting uses two's complement.
        /// </summary>
        public static string Dec2Hex(int val)
        {
            return val.ToString("X");
        }

        /// <summary>
        /// Drops the hex text after the first ETX ("03") and keeps the ETX: "31 03 41" gives
        /// "31 03". Text without "03" comes back unchanged.
        /// </summary>
        public static string CutAfterEtx(string hex)
        {
            int etx = hex.IndexOf("03");
            return etx < 0 ? hex : hex.Substring(0, etx + 2);
        }

        /// <summary>
        /// Turns space-separated hex codes into characters: "41 42" gives "AB". Empty tokens from
        /// doubled spaces are skipped, and so is anything after an ETX ("03").
        /// </summary>
        public static string Hex2DecString(string strHex)
        {
            string outString = "";
            strHex = CutAfterEtx(strHex);
            string[] sSplit = strHex.Split(' ');
            foreach (string s in sSplit)
            {
                if (s.Length != 0)
                {
                    // Every token must be hex; Convert.ToInt32 throws FormatException on anything
                    // else.
                    int charCode = Convert.ToInt32(s, 16);
                    outString = outString + Char.ConvertFromUtf32(charCode);
                }
            }

            return outString;
        }

        /// <summary>
        /// Parses with Convert.ToInt16, so at most four hex digits are accepted and values from
        /// 8000 up come back negative: "FFFF" gives -1.
        /// </summary>
        public static int Hex2Dec(string strHex)
        {
            return Convert.ToInt16(strHex, 16);
        }

        /// <summary>
        /// Spaces are removed, then each pair of digits becomes one byte: "1F 0A" gives {0x1F,
        /// 0x0A}. With an odd count of digits, the Substring for the last pair throws.
        /// </summary>
        private static byte[] HexStringToByteArray(String s)
        {
            s = s.Replace(" ", "");
            byte[] buffer = new byte[s.Length / 2];
            for (int i = 0; i < s.Length; i += 2)
                buffer[i / 2] = Convert.ToByte(s.Substring(i, 2), 16);
            return buffer;
        }

        /// <summary>
        /// Each byte becomes two uppercase digits plus a space, including after the last byte:
        /// {0x1F, 0x0A} gives "1F 0A ".
        /// </summary>
        private static string ByteArrayToHexString(byte[] data)
        {
            StringBuilder sb = new StringBuilder(data.Length * 3);
            foreach (byte b in data)
                sb.Append(Convert.ToString(b, 16).PadLeft(2, '0').PadRight(3, ' '));
            return sb.ToString().ToUpper();
        }

        /// <summary>
        /// Reverses EncodeData on each two-digit pair: XOR with 0x52, then subtract 19, so "11"
        /// gives 0x43, then 48, which is '0'. An odd length makes the final Substring throw.
        /// </summary>
        public static String DecodeData(String dataToDecode)
        {
            String outString = "";
            for (int i = 0; i < dataToDecode.Length; i += 2)
            {
                int RXdata = Hex2Dec(dataToDecode.Substring(i, 2));
                RXdata = RXdata ^ 0x52;
                outString = outString + Strings.Chr((RXdata - 19));
            }
            return outString;
        }

        /// <summary>
        /// Each character code has 19 added, is XORed with 82 (0x52) and is written as hex: '0' is
        /// 48, 67 is 0x43, and XOR gives 0x11, so "11". A value below 0x10 keeps its leading zero.
        /// </summary>
        public static String EncodeData(String dataToEncode)
        {
            int TXdata;
            String outString = "";
            for (int i = 0; i < dataToEncode.Length; i++)
            {
                TXdata = (Strings.Asc(dataToEncode.Substring(i, 1)));
                TXdata = (TXdata + 19) ^ 82;
                outString = outString + Strings.Right("0" + Dec2Hex(TXdata), 2);
            }
            return outString;
        }

        /// <summary>
        /// Sums the character codes, then takes the two's complement and keeps the low byte, so the
        /// sum plus the checksum is 0 mod 256. For "A" (65) the result is 0xBF, because 65 + 0xBF =
        /// 0x100.
        /// </summary>
        public static string CheckSum(string str)
        {
            String outString = "";
            int sum = 0;
            for (int i = 0; i < str.Length; i++)
            {
                sum += System.Convert.ToChar(str.Substring(i, 1));
            }
            // "0" is prefixed so that a one-digit result such as 5 has a leading zero before
            // Right(2) is applied.
            outString = "0" + ((~sum + 1) & 0xFF).ToString("X");
            return outString.Right(2);
        }

        /// <summary>
        /// Reads four hex digits per character as a UTF-16 code unit: "00410042" gives "AB". The
        /// length must be a multiple of four, or the last Substring throws. It does not undo
        /// TextToHex, which does not pad.
        /// </summary>
        public static String HexToString(String hexValue)
        {
            string output = "";
            for (int i = 0; i < hexValue.Length; i += 4)
            {
                output += (char)short.Parse(hexValue.Substring(i, 4), System.Globalization.NumberStyles.AllowHexSpecifier);
            }
            return output;
        }

        /// <summary>
        /// Writes each character's code in lowercase hex without padding, so "A\n" gives "41a" and
        /// the digit boundaries cannot be recovered from the output.
        /// </summary>
        public static string TextToHex(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in text)
            {
                sb.Append(System.Convert.ToString(c, 16));
            }
            return sb.ToString();
        }

        private static String Dec2Bin(int val)
        {
            return Convert.ToString(val, 2);
        }

        /// <summary>
        /// Convert.ToInt16 accepts at most 16 binary digits, and a 1 in the sixteenth place gives a
        /// negative value.
        /// </summary>
        public static int Bin2Dec(string strBin)
        {
            return Convert.ToInt16(strBin, 2);
        }

        /// <summary>
        /// Unlike Hex2Bin, leading zeros are dropped: "0F" gives "1111". Input passes through
        /// Hex2Dec, so its four-digit Int16 limit applies.
        /// </summary>
        public static string Hex2Bin2(string strHex)
        {
            int value = Hex2Dec(strHex);
            return Dec2Bin(value);
        }

        /// <summary>
        /// Each digit maps to exactly four bits and leading zeros are kept: "1F" gives "00011111".
        /// Lowercase letters are matched as uppercase.
        /// </summary>
        public static string Hex2Bin(string strHex)
        {
            String binString = "";
            String b = "";
            for (int i = 0; i < strHex.Length; i++)
            {
                switch (Char.ToUpper(strHex[i]))
                {
                    case '0':
                        b = "0000";
                        break;
                    case '1':
                        b = "0001";
                        break;
                    case '2':
                        b = "0010";
                        break;
                    case '3':
                        b = "0011";
                        break;
                    case '4':
                        b = "0100";
                        break;
                    case '5':
                        b = "0101";
                        break;
                    case '6':
                        b = "0110";
                        break;
                    case '7':
                        b = "0111";
                        break;
                    case '8':
                        b = "1000";
                        break;
                    case '9':
                        b = "1001";
                        break;
                    case 'A':
                        b = "1010";
                        break;
                    case 'B':
                        b = "1011";
                        break;
                    case 'C':
                        b = "1100";
                        break;
                    case 'D':
                        b = "1101";
                        break;
                    case 'E':
                        b = "1110";
                        break;
                    case 'F':
                        b = "1111";
                        break;
                    default:
                        break;

                }
                binString = binString + b;
            }
            return binString;
        }

        /// <summary>
        /// Goes through Bin2Dec, then Dec2Hex: "11111" gives 31, then "1F". Sixteen ones give -1,
        /// which becomes "FFFFFFFF".
        /// </summary>
        public static String Bin2Hex(string strBin)
        {
            int value = Bin2Dec(strBin);
            return Dec2Hex(value);
        }

        /// <summary>
        /// Reinterprets the 32-bit pattern as an IEEE single: "3F800000" gives 1.0. GetBytes and
        /// ToSingle use the same machine byte order, so the result does not depend on it.
        /// </summary>
        public static float Hex2Float(string hexVal)
        {
            uint bits = UInt32.Parse(hexVal, System.Globalization.NumberStyles.AllowHexSpecifier);
            byte[] floatVals = System.BitConverter.GetBytes(bits);
            return System.BitConverter.ToSingle(floatVals, 0);
        }

        /// <summary>
        /// Parses digit pairs into up to four bytes in text order, then reverses them so the first
        /// pair is the most significant byte on a little-endian machine: "3F800000" gives 1.0.
        /// Shorter input leaves the trailing bytes zero, so "3F80" also gives 1.0. An odd length or
        /// more than eight digits fails, and every failure is rethrown as FormatException.
        /// </summary>
        public static float HexToFloat(string hexVal)
        {
            try
            {
                int count = 0;
                int j = 0;
                byte[] bytes = new byte[4];
                for (count = 0; count <= hexVal.Length - 1; count += 2)
                {
                    bytes[j] = byte.Parse(hexVal[count].ToString() + hexVal[count + 1], System.Globalization.NumberStyles.HexNumber);
                    j++;
                }
                System.Array.Reverse(bytes);
                return BitConverter.ToSingle(bytes, 0);
            }
            catch (Exception ex)
            {
                throw new FormatException("The supplied hex value is either empty or in an incorrect format.  Use the following format: 00000000", ex);
            }
        }

        /// <summary>
        /// The inverse of HexToFloat: the float's bytes are reversed to most significant first and
        /// written as eight uppercase digits, so 1.0f gives "3F800000" on a little-endian machine.
        /// </summary>
        public static string FloatToHex(float SngValue)
        {
            string strHexBytes = string.Empty;
            byte[] bq = BitConverter.GetBytes(SngValue);

            if (bq.Length % 4 != 0)
                throw new ArgumentException("FloatToHex input must be divisible by 4.");

            Array.Reverse(bq);

            StringBuilder hexValue = new StringBuilder();
            foreach (byte b in bq)
            {
                hexValue.AppendFormat("{0:X2}", b);
            }
            return hexValue.ToString();

        }

        /// <summary>
        /// Turns each pair of hex digits into one byte through GetHexVal, where i &lt;&lt; 1
        /// indexes the high digit: "1F" gives {0x1F}. An odd length throws before any parsing.
        /// </summary>
        public static byte[] StringToByteArray(string hex)
        {
            if (hex.Length % 2 == 1)
                throw new Exception("The binary key cannot have an odd number of digits");

            byte[] arr = new byte[hex.Length >> 1];

            for (int i = 0; i < hex.Length >> 1; ++i)
            {
                arr[i] = (byte)((GetHexVal(hex[i << 1]) << 4) + (GetHexVal(hex[(i << 1) + 1])));
            }

            return arr;
        }

        /// <summary>
        /// Maps a hex digit by its character code: '0' to '9' (48 to 57) subtract 48, and any other
        /// character subtracts 55. So 'A' gives 10 and 'F' gives 15; only uppercase letters map
        /// into 10 to 15.
        /// </summary>
        public static int GetHexVal(char hex)
        {
            int val = hex;
            return val - (val < 58 ? 48 : 55);
        }

        /// <summary>
        /// Reformats a numeric string to four digits, with the point placed position digits from
        /// the right, then drops one leading zero. Non-numeric text is returned unchanged. Traces:
        /// "12.3" with 2 strips to "123", pads to "0123", splits to "01.23" and returns "1.23";
        /// with 3 it gives "0.123"; with 1, "012.3" becomes "12.3"; with 0 the int parse gives
        /// "123".
        /// </summary>
        public static string MoveDecimalPoint(string value, int position)
        {
            string sign = string.Empty;
            double testDouble = 0;

            if (!double.TryParse(value, out testDouble))
                return value;

            // A first character that is not a digit is stripped, and it is kept as the sign only
            // if it is "-", so "+5" loses its "+".
            if (!double.TryParse(value.Substring(0, 1), out testDouble))
            {
                sign = value.Substring(0, 1);
                value = value.Substring(1, value.Length - 1);
                if (sign != "-")
                {
                    sign = "";
                }
            }

            // The old point is discarded; only the digits and the requested position decide where
            // the new one goes.
            value = value.Replace(".", "");

            // Left-pads with zeros to at least four digits, so every Substring below has enough
            // characters.
            do
            {
                if (value.Length < 4) value = "0" + value;
            }
            while (value.Length < 4);

            // A position outside 0 to 3 leaves value without a point, so the whole-number branch
            // below parses it as an int.
            switch (position)
            {
                case 0:
                    {
                        int intTest;
                        if (int.TryParse(value, out intTest))
                            return sign + intTest.ToString();
                        else
                            return sign + value;
                    }
                case 1:
                    {
                        value = value.Substring(0, 3) + "." + value.Substring(3, 1);
                        break;
                    }
                case 2:
                    {
                        value = value.Substring(0, 2) + "." + value.Substring(2, 2);
                        break;
                    }
                case 3:
                    {
                        value = value.Substring(0, 1) + "." + value.Substring(1, 3);
                        break;
                    }
            }
            // 4 largest digits, 4 digits shown, 4 largest is a whole number
            if ((value.Length >= 4) && (value.IndexOf(".") == -1))
            {
                int intTest;
                if (int.TryParse(value, out intTest))
                    return sign + intTest.ToString();
                else
                    return sign + value;
            }
            //4 largest digits, 4 digits shown, >= 1000
            if ((value.Length >= 4) && (value.IndexOf(".")) != 1 && (value.IndexOf("0") == 0))
            {
                // The point is not in second place and there is a leading zero, so one zero is
                // dropped: "01.23" becomes "1.23".
                return sign + value.Substring(1);
            }

            if ((value.Length >= 4) && (value.IndexOf(".")) == 1 && (value.IndexOf("0") == 0))
            {
                // The point is in second place, as in "0.123", so the zero before the point is
                // kept.
                return sign + value;
            }

            return sign + value;
        }

        /// <summary>
        /// Returns the index of the first '.', which equals the count of characters before it:
        /// "12.5" gives 2. It returns 0 both when there is no point and when the text starts with
        /// one.
        /// </summary>
        public static int GetDecimalPointPosition(string dpString)
        {
            int pos = 0;
            if (dpString.IndexOf(".") > 0)
            {
                pos = dpString.IndexOf(".");
            }
            return pos;
        }

        /// <summary>
        /// Counts non-overlapping matches, resuming after each match: "aaaa" with "aa" gives 2, not
        /// 3.
        /// </summary>
        public static int CountStringOccurrences(string text, string pattern)
        {
            int count = 0;
            int i = 0;
            while ((i = text.IndexOf(pattern, i)) != -1)
            {
                i += pattern.Length;
                count++;
            }
            return count;
        }

        /// <summary>
        /// Runs action with the target on its owning thread. When called from another thread,
        /// Invoke blocks until the action finishes; otherwise the action runs inline.
        /// </summary>
        public static void InvokeEx<T>(this T @this, Action<T> action) where T : ISynchronizeInvoke
        {
            if (@this.InvokeRequired)
                @this.Invoke(action, new object[] { @this });
            else
                action(@this);
        }

        /// <summary>
        /// Works like InvokeEx, but from another thread it queues the action with BeginInvoke and
        /// returns without waiting.
        /// </summary>
        public static void BeginInvokeEx<T>(this T @this, Action<T> action) where T : ISynchronizeInvoke
        {
            if (@this.InvokeRequired)
                @this.BeginInvoke(action, new object[] { @this });
            else
                action(@this);
        }

        /// <summary>
        /// Raises an event from outside its class by reading the delegate stored in the non-public
        /// instance field named invokeMe, then calling each handler in order with eventParams. A
        /// private field declared in a base class is not found. With no subscribers the field holds
        /// null, and GetInvocationList throws NullReferenceException.
        /// </summary>
        public static void FireEvent(object onMe, string invokeMe, params object[] eventParams)
        {
            var eventDelegate = (MulticastDelegate)onMe.GetType().GetField(
            invokeMe, System.Reflection.BindingFlags.Instance |
            System.Reflection.BindingFlags.NonPublic).GetValue(onMe);
            var invocationList = eventDelegate.GetInvocationList();
            foreach (var dlg in invocationList)
                dlg.Method.Invoke(dlg.Target, eventParams);
        }

        /// <summary>
        /// Detaches every Click handler from a control. Control keeps its handlers in the Events
        /// list under the static key EventClick, and removing the combined delegate for that key
        /// clears them all. Value must be a Control, or the Events lookup fails.
        /// </summary>
        public static void RemoveClickEvents<T>(T Value)
        {
            System.Reflection.FieldInfo eventClickField = typeof(Control).GetField("EventClick",
                System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            object eventClickKey = eventClickField.GetValue(Value);
            System.Reflection.PropertyInfo pi = Value.GetType().GetProperty("Events",
               System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            EventHandlerList list = (EventHandlerList)pi.GetValue(Value, null);
            list.RemoveHandler(eventClickKey, list[eventClickKey]);
        }

        /// <summary>
        /// A value containing '.' must parse as a double, and any other value must parse as an
        /// Int32. So "12.5" and "42" pass, while "1e5" and "3000000000" fail because they go to the
        /// Int32 check.
        /// </summary>
        public static Boolean IsNumeric(string value, bool enforceInteger = false)
        {
            if (value.Contains("."))
            {
                double doubleValue;
                if (!double.TryParse(value, out doubleValue))
                {
                    return false;
                }
            }
            else
            {
                Int32 intValue;
                if (!Int32.TryParse(value, out intValue))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Serializes with DataContractJsonSerializer for the compile-time type T and decodes the
        /// bytes as UTF-8. This is the same serializer that WriteConfig uses for the settings
        /// files.
        /// </summary>
        public static string ToJSON<T>(this T obj)
        {
            MemoryStream memoryStream = new MemoryStream();
            try
            {
                DataContractJsonSerializer dataContractJsonSerializer = new DataContractJsonSerializer(typeof(T));
                dataContractJsonSerializer.WriteObject(memoryStream, obj);
                return Encoding.UTF8.GetString(memoryStream.ToArray());
            }
            finally
            {
                memoryStream.Close();
                memoryStream.Dispose();
            }
        }

        /// <summary>
        /// The counterpart of ToJSON. Malformed JSON makes ReadObject throw, and JSON null gives a
        /// null result, which UpdateConfigSetting replaces with default settings.
        /// </summary>
        public static T FromJSON<T>(string jsonString)
        {
            DataContractJsonSerializer dataContractJsonSerializer = new DataContractJsonSerializer(typeof(T));
            MemoryStream memoryStream = null;
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(jsonString);
                memoryStream = new MemoryStream(bytes);
                return (T)dataContractJsonSerializer.ReadObject(memoryStream);
            }
            finally
            {
                memoryStream.Close();
                memoryStream.Dispose();
            }
        }

        /// <summary>
        /// Tries an exclusive read open (FileShare.None), and any IOException counts as locked.
        /// Other exceptions, such as UnauthorizedAccessException, propagate. The answer can change
        /// as soon as the stream is closed.
        /// </summary>
        public static bool IsFileLocked(FileInfo file)
        {
            FileStream stream = null;

            try
            {
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch (IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            //file is not locked
            return false;
        }

        /// <summary>
        /// Runs updater on the control's UI thread. From another thread it re-enters itself through
        /// Invoke or BeginInvoke, chosen by forceSynchronous, so the disposed check happens on the
        /// UI thread just before updater runs. With BeginInvoke, an ObjectDisposedException is
        /// raised on the UI thread, not to the caller.
        /// </summary>
        public static void SafeInvoke(this Control uiElement, Action updater, bool forceSynchronous)
        {
            if (uiElement == null)
            {
                throw new ArgumentNullException("uiElement");
            }

            if (uiElement.InvokeRequired)
            {
                if (forceSynchronous)
                {
                    uiElement.Invoke((Action)delegate { SafeInvoke(uiElement, updater, forceSynchronous); });
                }
                else
                {
                    uiElement.BeginInvoke((Action)delegate { SafeInvoke(uiElement, updater, forceSynchronous); });
                }
            }
            else
            {
                if (uiElement.IsDisposed)
                {
                    throw new ObjectDisposedException("Control is already disposed.");
                }

                updater();
            }
        }
		
      /// <summary>
      /// Creates Logs\eventlog.dat under the company folder if it is missing. Any failure surfaces
      /// as an ApplicationException carrying the original message.
      /// </summary>
      public static void CreateEventLogFile()
      {
          String rootDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                              + "\\" + MeterView.Properties.Settings.Default.CompanyName + "\\Logs";
          try
          {
              if (!System.IO.Directory.Exists(rootDir))
              {
                  System.IO.Directory.CreateDirectory(rootDir);
              }

              string eventLogFilePath = rootDir + "\\" + "eventlog.dat";
              if (!System.IO.File.Exists(eventLogFilePath))
              {
                  // Dispose releases the handle that File.Create opens, so the new empty file is
                  // not left held open.
                  System.IO.File.Create(eventLogFilePath).Dispose();
              }
          }
          catch (Exception ex)
          {
              throw new ApplicationException("Exception creating event log file: " + ex.Message);
          }
      }
    }
}
