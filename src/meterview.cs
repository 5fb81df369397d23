/*
 * Two data-contract classes hold a meter's settings entirely as strings: ConfigSettings carries
 * the measurement, relay, output and calibration values, and owns a nested UISettings with display
 * colours, labels and on/off flags. Each constructor fills every property with a default, so a
 * freshly built object is complete without further setup. Both classes add a string indexer that
 * maps a property name to its value, so callers can read or write settings generically by name.
 * ConfigSettings also offers a value comparison over a fixed subset of its properties and a hash
 * built from two of them. Parsing and formatting of the numeric and boolean text is left to
 * callers.
 */
using System;
using System.Runtime.Serialization;
namespace MeterView
{
    /// <summary>
    /// Display settings for one meter, serialized as a data contract; every member is a string, so
    /// flags hold text such as "True" and colours hold names such as "Red".
    /// </summary>
    [DataContractAttribute]
    public class UISettings
    {
        /// <summary>
        /// Each DataMember property below is written and read by a data contract serializer under
        /// its own property name, so renaming one changes the stored form.
        /// </summary>
        [DataMemberAttribute]
        public String DisplayUnits { get; set; }
        [DataMemberAttribute]
        public String Enabled { get; set; }
        [DataMemberAttribute]
        public String ForeColor { get; set; }
        [DataMemberAttribute]
        public String RelayMode { get; set; }
        [DataMemberAttribute]
        public String Relay1OffColor { get; set; }
        [DataMemberAttribute]
        public String Relay1OffTag { get; set; }
        [DataMemberAttribute]
        public String Relay1OnColor { get; set; }
        [DataMemberAttribute]
        public String Relay1OnTag { get; set; }
        [DataMemberAttribute]
        public String Relay2OffColor { get; set; }
        [DataMemberAttribute]
        public String Relay2OffTag { get; set; }
        [DataMemberAttribute]
        public String Relay2OnColor { get; set; }
        [DataMemberAttribute]
        public String Relay2OnTag { get; set; }
        [DataMemberAttribute]
        public String ShowDisplayUnits { get; set; }
        [DataMemberAttribute]
        public String ShowTag { get; set; }
        [DataMemberAttribute]
        public String Tag { get; set; }
        /// <summary>
        /// Supplies defaults for every property. A data contract serializer does not run
        /// constructors when it rebuilds an object, so members missing from stored data stay null
        /// rather than taking these values.
        /// </summary>
        public UISettings()
        {
            DisplayUnits = "°F";
            // Flags are stored as the text "True" or "False", matching what bool.ToString()
            // produces, so callers can compare them to that text or parse them with bool.Parse.
            Enabled = "True";
            ForeColor = "Red";
            // RelayMode is a flag string as well, starting as "True" alongside the per-relay
            // colours and labels that follow.
            RelayMode = "True";
            // Each relay has an Off and an On colour and label; both relays start identical:
            // "Lime" with "Off" and "Red" with "On".
            Relay1OffColor = "Lime";
            Relay1OffTag = "Off";
            Relay1OnColor = "Red";
            Relay1OnTag = "On";
            Relay2OffColor = "Lime";
            Relay2OffTag = "Off";
            Relay2OnColor = "Red";
            Relay2OnTag = "On";
            // Units text is hidden by default while the label is shown, so a new meter displays
            // "Meter #00" without "°F".
            ShowDisplayUnits = "False";
            ShowTag = "True";
            Tag = "Meter #00";
        }
        /// <summary>
        /// Name-based access to the display settings, for code that holds a property name as a
        /// string. Matching is exact and case-sensitive, so "enabled" does not find Enabled.
        /// </summary>
        public String this[String name]
        {
            get
            {
                // A null name matches no case in a C# string switch and falls through to default,
                // so it yields an empty string rather than throwing.
                switch (name)
                {
                    case "DisplayUnits": return DisplayUnits;
                    case "Enabled": return Enabled;
                    case "ForeColor": return ForeColor;
                    case "RelayMode": return RelayMode;
                    case "Relay1OffColor": return Relay1OffColor;
                    case "Relay1OffTag": return Relay1OffTag;
                    case "Relay1OnColor": return Relay1OnColor;
                    case "Relay1OnTag": return Relay1OnTag;
                    case "Relay2OffColor": return Relay2OffColor;
                    case "Relay2OffTag": return Relay2OffTag;
                    case "Relay2OnColor": return Relay2OnColor;
                    case "Relay2OnTag": return Relay2OnTag;
                    case "ShowDisplayUnits": return ShowDisplayUnits;
                    case "ShowTag": return ShowTag;
                    // Unknown names return an empty string instead of throwing, so callers cannot
                    // tell a missing name from a property whose value is empty.
                    default: return "";
                }
            }
            set
            {
                // Writes go through the same name table as reads; a stored value is not checked,
                // so any text, including null, is accepted.
                switch (name)
                {
                    case "DisplayUnits": DisplayUnits = value; break;
                    case "Enabled": Enabled = value; break;
                    case "ForeColor": ForeColor = value; break;
                    case "RelayMode": RelayMode = value; break;
                    case "Relay1OffColor": Relay1OffColor = value; break;
                    case "Relay1OffTag": Relay1OffTag = value; break;
                    case "Relay1OnColor": Relay1OnColor = value; break;
                    case "Relay1OnTag": Relay1OnTag = value; break;
                    case "Relay2OffColor": Relay2OffColor = value; break;
                    case "Relay2OffTag": Relay2OffTag = value; break;
                    case "Relay2OnColor": Relay2OnColor = value; break;
                    case "Relay2OnTag": Relay2OnTag = value; break;
                    case "ShowDisplayUnits": ShowDisplayUnits = value; break;
                    case "ShowTag": ShowTag = value; break;
                    // An unknown name is silently ignored on write, leaving the object unchanged
                    // and raising no error.
                    default: break;
                }
            }
        }
    }
    /// <summary>
    /// Full meter configuration, serialized as a data contract together with its nested UISettings.
    /// Every value is text; numbers keep their formatted form, such as "7.00", and callers convert
    /// them as needed.
    /// </summary>
    [DataContractAttribute]
    public class ConfigSettings
    {
        /// <summary>
        /// Nested display settings; the constructor creates a separate UISettings for each
        /// ConfigSettings, so two configurations never share one.
        /// </summary>
        [DataMemberAttribute]
        public UISettings UISettings { get; set; }
        [DataMemberAttribute]
        public String Adjust { get; set; }
        [DataMemberAttribute]
        public String AnalogOutDisplay1 { get; set; }
        [DataMemberAttribute]
        public String AnalogOutDisplay2 { get; set; }
        [DataMemberAttribute]
        public String AnalogOutOutput1 { get; set; }
        [DataMemberAttribute]
        public String AnalogOutOutput2 { get; set; }
        [DataMemberAttribute]
        public String AnalogOutSensorBreak { get; set; }
        [DataMemberAttribute]
        public String Bypass { get; set; }
        [DataMemberAttribute]
        public String CurrentDisplay1 { get; set; }
        [DataMemberAttribute]
        public String CurrentDisplay2 { get; set; }
        [DataMemberAttribute]
        public String CurrentInput1 { get; set; }
        [DataMemberAttribute]
        public String CurrentInput2 { get; set; }
        [DataMemberAttribute]
        public String Cutoff { get; set; }
        [DataMemberAttribute]
        public String DecimalPoint { get; set; }
        [DataMemberAttribute]
        public String DecimalPointI { get; set; }
        [DataMemberAttribute]
        public String DecimalPointV { get; set; }
        [DataMemberAttribute]
        public String DisplayDimming { get; set; }
        [DataMemberAttribute]
        public String Filter { get; set; }
        [DataMemberAttribute]
        public String FunctionType { get; set; }
        [DataMemberAttribute]
        public String InputType { get; set; }
        [DataMemberAttribute]
        public String Locked { get; set; }
        [DataMemberAttribute]
        public String MeterAddress { get; set; }
        [DataMemberAttribute]
        public String OutputOption { get; set; }
        /// <summary>
        /// Password has no DataMember attribute, so a data contract serializer neither writes nor
        /// reads it; after deserialization it holds whatever the object was created with.
        /// </summary>
        public String Password { get; set; }
        [DataMemberAttribute]
        public String Relay1FailSafe { get; set; }
        [DataMemberAttribute]
        public String Relay1Mode { get; set; }
        [DataMemberAttribute]
        public String Relay1OffDelay { get; set; }
        [DataMemberAttribute]
        public String Relay1OnDelay { get; set; }
        [DataMemberAttribute]
        public String Relay1ResetPoint { get; set; }
        [DataMemberAttribute]
        public String Relay1SetPoint { get; set; }
        [DataMemberAttribute]
        public String Relay2FailSafe { get; set; }
        [DataMemberAttribute]
        public String Relay2Mode { get; set; }
        [DataMemberAttribute]
        public String Relay2OffDelay { get; set; }
        [DataMemberAttribute]
        public String Relay2OnDelay { get; set; }
        [DataMemberAttribute]
        public String Relay2ResetPoint { get; set; }
        [DataMemberAttribute]
        public String Relay2SetPoint { get; set; }
        [DataMemberAttribute]
        public String RS422 { get; set; }
        [DataMemberAttribute]
        public String TemperatureSensor { get; set; }
        [DataMemberAttribute]
        public String TemperatureUnit { get; set; }
        [DataMemberAttribute]
        public String TransmitDelay { get; set; }
        [DataMemberAttribute]
        public String VoltageDisplay1 { get; set; }
        [DataMemberAttribute]
        public String VoltageDisplay2 { get; set; }
        [DataMemberAttribute]
        public String VoltageOutput1 { get; set; }
        [DataMemberAttribute]
        public String VoltageOutput2 { get; set; }
        [DataMemberAttribute]
        public String VoltageInput1 { get; set; }
        [DataMemberAttribute]
        public String VoltageInput2 { get; set; }
        [DataMemberAttribute]
        public String CurrentGain { get; set; }
        [DataMemberAttribute]
        public String CurrentOffset { get; set; }
        [DataMemberAttribute]
        public String VoltageGain { get; set; }
        [DataMemberAttribute]
        public String VoltageOffset { get; set; }
        [DataMemberAttribute]
        public String TestGain { get; set; }
        [DataMemberAttribute]
        public String TestOffset { get; set; }
        [DataMemberAttribute]
        public String TCTypeJGain { get; set; }
        [DataMemberAttribute]
        public String TCTypeJOffset { get; set; }
        [DataMemberAttribute]
        public String TCTypeJCJRef { get; set; }
        [DataMemberAttribute]
        public String TCTypeKGain { get; set; }
        [DataMemberAttribute]
        public String TCTypeKOffset { get; set; }
        [DataMemberAttribute]
        public String TCTypeKCJRef { get; set; }
        [DataMemberAttribute]
        public String TCTypeTGain { get; set; }
        [DataMemberAttribute]
        public String TCTypeTOffset { get; set; }
        [DataMemberAttribute]
        public String TCTypeTCJRef { get; set; }
        [DataMemberAttribute]
        public String TCTypeEGain { get; set; }
        [DataMemberAttribute]
        public String TCTypeEOffset { get; set; }
        [DataMemberAttribute]
        public String TCTypeECJRef { get; set; }
        [DataMemberAttribute]
        public String RTD100OhmPT385Gain { get; set; }
        [DataMemberAttribute]
        public String RTD100OhmPT385Offset { get; set; }
        [DataMemberAttribute]
        public String RTD100OhmPT392Gain { get; set; }
        [DataMemberAttribute]
        public String RTD100OhmPT392Offset { get; set; }
        [DataMemberAttribute]
        public String AnalogOutputGain { get; set; }
        [DataMemberAttribute]
        public String AnalogOutputOffset { get; set; }
        [DataMemberAttribute]
        public String ShowAlerts { get; set; }
        [DataMemberAttribute]
        public String ProductId { get; set; }
        [DataMemberAttribute]
        public String FirmwareVersion { get; set; }
        /// <summary>
        /// Fills every property with a default so a new configuration is usable as is. As with
        /// UISettings, a data contract serializer skips this constructor, so members absent from
        /// stored data come back null.
        /// </summary>
        public ConfigSettings()
        {
            // Analog output defaults pair each display point with an equal output point: 4.00 to
            // 4.00 and 20.00 to 20.00, with a sensor-break value of 3.00.
            Adjust = "0.0";
            AnalogOutDisplay1 = "4.00";
            AnalogOutDisplay2 = "20.00";
            AnalogOutOutput1 = "4.00";
            AnalogOutOutput2 = "20.00";
            AnalogOutSensorBreak = "3.00";
            Bypass = "0.2";
            // Current and voltage defaults likewise pair equal input and display points: 4.00/4.00
            // and 20.00/20.00 for current, 0.00/0.00 and 10.00/10.00 for voltage.
            CurrentDisplay1 = "4.00";
            CurrentDisplay2 = "20.00";
            CurrentInput1 = "4.00";
            CurrentInput2 = "20.00";
            Cutoff = "0.00";
            // The "dd.dd" pattern has two digits after the point, matching the two-decimal
            // defaults used for set points and scale points, such as "7.00".
            DecimalPoint = "dd.dd";
            DecimalPointI = "2";
            DecimalPointV = "2";
            DisplayDimming = "8";
            Filter = "10";
            FunctionType = "Linear";
            // InputType starts as "4 to 20 mA", consistent with the 4.00 and 20.00 current scale
            // points above.
            InputType = "4 to 20 mA";
            Locked = "False";
            MeterAddress = "00";
            OutputOption = "Relays";
            Password = "XXXX";
            Relay1FailSafe = "False";
            Relay1Mode = "Automatic Reset";
            // In both relays the reset point starts one unit below the set point: 7.00 and 6.00
            // for relay 1, 10.00 and 9.00 for relay 2, with zero on and off delays.
            Relay1SetPoint = "7.00";
            Relay1OnDelay = "0";
            Relay1ResetPoint = "6.00";
            Relay1OffDelay = "0";
            Relay2FailSafe = "False";
            Relay2Mode = "Automatic Reset";
            Relay2SetPoint = "10.00";
            Relay2OnDelay = "0";
            Relay2ResetPoint = "9.00";
            Relay2OffDelay = "0";
            RS422 = "False";
            TemperatureUnit = "Degrees F";
            TemperatureSensor = "Type J";
            TransmitDelay = "10";
            VoltageDisplay1 = "0.00";
            VoltageInput1 = "0.00";
            VoltageDisplay2 = "10.00";
            VoltageInput2 = "10.00";
            VoltageOutput1 = "0.00";
            VoltageOutput2 = "0.00";
            // Calibration values start at zero; gains use seven decimal places, while thermocouple
            // and RTD offsets and cold-junction references use three.
            CurrentGain = "0.0000000";
            CurrentOffset = "0.0000000";
            VoltageGain = "0.0000000";
            VoltageOffset = "0.0000000";
            TestGain = "0.0000000";
            TestOffset = "0.0000000";
            TCTypeJGain = "0.0000000";
            TCTypeJOffset = "0.000";
            TCTypeJCJRef = "0.000";
            TCTypeKGain = "0.0000000";
            TCTypeKOffset = "0.000";
            TCTypeKCJRef = "0.000";
            TCTypeTGain = "0.0000000";
            TCTypeTOffset = "0.000";
            TCTypeTCJRef = "0.000";
            TCTypeEGain = "0.0000000";
            TCTypeEOffset = "0.000";
            TCTypeECJRef = "0.000";
            RTD100OhmPT385Gain = "0.0000000";
            RTD100OhmPT385Offset = "0.000";
            RTD100OhmPT392Gain = "0.0000000";
            RTD100OhmPT392Offset = "0.000";
            AnalogOutputGain = "0.0000000";
            AnalogOutputOffset = "0.0000000";
            // ProductId and FirmwareVersion start with fixed text and can be replaced through
            // their properties or the indexer.
            ShowAlerts = "True";
            ProductId = "SFT031";
            FirmwareVersion = "03.01";
            // Created last so every ConfigSettings carries non-null display settings straight
            // after construction.
            UISettings = new UISettings();
        }
        /// <summary>
        /// Value comparison over a fixed set of properties. This is an overload rather than an
        /// override of Equals(object), so code that goes through object.Equals, such as
        /// dictionaries or List.Contains, still uses reference equality.
        /// </summary>
        public bool Equals(ConfigSettings c)
        {
            // A null argument is unequal rather than an error, so Equals(null) returns false.
            if (c == null) { return false; }
            // Each test is ordinal string equality, so "7.00" and "7.0" differ even though they
            // parse to the same number. UISettings, MeterAddress, Password, ProductId,
            // FirmwareVersion, ShowAlerts and the test, thermocouple and RTD calibration values
            // are not part of this comparison. The && chain stops at the first mismatch.
            if ((this.Adjust == c.Adjust) &&
            (this.AnalogOutDisplay1 == c.AnalogOutDisplay1) &&
            (this.AnalogOutDisplay2 == c.AnalogOutDisplay2) &&
            (this.AnalogOutOutput1 == c.AnalogOutOutput1) &&
            (this.AnalogOutOutput2 == c.AnalogOutOutput2) &&
            (this.AnalogOutputGain == c.AnalogOutputGain) &&
            (this.AnalogOutputOffset == c.AnalogOutputOffset) &&
            (this.AnalogOutSensorBreak == c.AnalogOutSensorBreak) &&
            (this.Bypass == c.Bypass) &&
            (this.CurrentDisplay1 == c.CurrentDisplay1) &&
            (this.CurrentDisplay2 == c.CurrentDisplay2) &&
            (this.CurrentGain == c.CurrentGain) &&
            (this.CurrentInput1 == c.CurrentInput1) &&
            (this.CurrentInput2 == c.CurrentInput2) &&
            (this.CurrentOffset == c.CurrentOffset) &&
            (this.Cutoff == c.Cutoff) &&
            (this.DecimalPoint == c.DecimalPoint) &&
            (this.DecimalPointI == c.DecimalPointI) &&
            (this.DecimalPointV == c.DecimalPointV) &&
            (this.DisplayDimming == c.DisplayDimming) &&
            (this.Filter == c.Filter) &&
            (this.FunctionType == c.FunctionType) &&
            (this.Locked == c.Locked) &&
            (this.OutputOption == c.OutputOption) &&
            (this.Relay1FailSafe == c.Relay1FailSafe) &&
            (this.Relay1Mode == c.Relay1Mode) &&
            (this.Relay1OffDelay == c.Relay1OffDelay) &&
            (this.Relay1OnDelay == c.Relay1OnDelay) &&
            (this.Relay1ResetPoint == c.Relay1ResetPoint) &&
            (this.Relay1SetPoint == c.Relay1SetPoint) &&
            (this.Relay2FailSafe == c.Relay2FailSafe) &&
            (this.Relay2Mode == c.Relay2Mode) &&
            (this.Relay2OffDelay == c.Relay2OffDelay) &&
            (this.Relay2OnDelay == c.Relay2OnDelay) &&
            (this.Relay2ResetPoint == c.Relay2ResetPoint) &&
            (this.Relay2SetPoint == c.Relay2SetPoint) &&
            (this.RS422 == c.RS422) &&
            (this.TemperatureSensor == c.TemperatureSensor) &&
            (this.TemperatureUnit == c.TemperatureUnit) &&
            (this.TransmitDelay == c.TransmitDelay) &&
            (this.VoltageDisplay1 == c.VoltageDisplay1) &&
            (this.VoltageDisplay2 == c.VoltageDisplay2) &&
            (this.VoltageGain == c.VoltageGain) &&
            (this.VoltageInput1 == c.VoltageInput1) &&
            (this.VoltageInput2 == c.VoltageInput2) &&
            (this.VoltageOffset == c.VoltageOffset) &&
            (this.VoltageOutput1 == c.VoltageOutput1) &&
            (this.VoltageOutput2 == c.VoltageOutput2))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// The hash uses only Adjust and AnalogOutDisplay1. Both are compared in Equals, so two
        /// objects equal under that method always hash alike. Either property being null makes this
        /// throw.
        /// </summary>
        public override int GetHashCode()
        {
            // String hash codes can differ between process runs on .NET, so this value suits
            // in-memory lookups only. Integer addition in C# wraps on overflow by default, so
            // large sums wrap instead of throwing.
            return this.Adjust.GetHashCode() + this.AnalogOutDisplay1.GetHashCode();
        }
        /// <summary>
        /// Name-based access to the main settings, with exact, case-sensitive matching. The
        /// calibration gains and offsets, ShowAlerts and UISettings are not in this table and can
        /// be reached only through their properties.
        /// </summary>
        public String this[String name]
        {
            get
            {
                // As in UISettings, a null or unlisted name falls to the default case instead of
                // raising an exception.
                switch (name)
                {
                    case "Adjust": return Adjust;
                    case "AnalogOutDisplay1": return AnalogOutDisplay1;
                    case "AnalogOutDisplay2": return AnalogOutDisplay2;
                    case "AnalogOutOutput1": return AnalogOutOutput1;
                    case "AnalogOutOutput2": return AnalogOutOutput2;
                    case "AnalogOutSensorBreak": return AnalogOutSensorBreak;
                    case "Bypass": return Bypass;
                    case "CurrentDisplay1": return CurrentDisplay1;
                    case "CurrentDisplay2": return CurrentDisplay2;
                    case "CurrentInput1": return CurrentInput1;
                    case "CurrentInput2": return CurrentInput2;
                    case "Cutoff": return Cutoff;
                    case "DecimalPoint": return DecimalPoint;
                    case "DecimalPointI": return DecimalPointI;
                    case "DecimalPointV": return DecimalPointV;
                    case "DisplayDimming": return DisplayDimming;
                    case "Filter": return Filter;
                    case "FirmwareVersion": return FirmwareVersion;
                    case "FunctionType": return FunctionType;
                    case "InputType": return InputType;
                    case "Locked": return Locked;
                    case "MeterAddress": return MeterAddress;
                    case "OutputOption": return OutputOption;
                    // Password is readable here by name even though serialization does not carry
                    // it, so its value reflects only the current in-memory object.
                    case "Password": return Password;
                    case "ProductId": return ProductId;
                    case "Relay1FailSafe": return Relay1FailSafe;
                    case "Relay1Mode": return Relay1Mode;
                    case "Relay1SetPoint": return Relay1SetPoint;
                    case "Relay1OnDelay": return Relay1OnDelay;
                    case "Relay1ResetPoint": return Relay1ResetPoint;
                    case "Relay1OffDelay": return Relay1OffDelay;
                    case "Relay2FailSafe": return Relay2FailSafe;
                    case "Relay2Mode": return Relay2Mode;
                    case "Relay2SetPoint": return Relay2SetPoint;
                    case "Relay2OnDelay": return Relay2OnDelay;
                    case "Relay2ResetPoint": return Relay2ResetPoint;
                    case "Relay2OffDelay": return Relay2OffDelay;
                    case "RS422": return RS422;
                    case "TemperatureUnit": return TemperatureUnit;
                    case "TemperatureSensor": return TemperatureSensor;
                    case "TransmitDelay": return TransmitDelay;
                    case "VoltageDisplay1": return VoltageDisplay1;
                    case "VoltageInput1": return VoltageInput1;
                    case "VoltageDisplay2": return VoltageDisplay2;
                    case "VoltageInput2": return VoltageInput2;
                    case "VoltageOutput1": return VoltageOutput1;
                    case "VoltageOutput2": return VoltageOutput2;
                    // An empty string marks a name that is not in the table, which callers cannot
                    // distinguish from a stored empty value.
                    default: return "";
                }
            }
            set
            {
                // Writes accept any text without validation. For example, setting "Relay1SetPoint"
                // to "abc" stores "abc", and only later parsing by a caller would notice.
                switch (name)
                {
                    case "Adjust": Adjust = value; break;
                    case "AnalogOutDisplay1": AnalogOutDisplay1 = value; break;
                    case "AnalogOutDisplay2": AnalogOutDisplay2 = value; break;
                    case "AnalogOutOutput1": AnalogOutOutput1 = value; break;
                    case "AnalogOutOutput2": AnalogOutOutput2 = value; break;
                    case "AnalogOutSensorBreak": AnalogOutSensorBreak = value; break;
                    case "Bypass": Bypass = value; break;
                    case "CurrentDisplay1": CurrentDisplay1 = value; break;
                    case "CurrentDisplay2": CurrentDisplay2 = value; break;
                    case "CurrentInput1": CurrentInput1 = value; break;
                    case "CurrentInput2": CurrentInput2 = value; break;
                    case "Cutoff": Cutoff = value; break;
                    case "DecimalPoint": DecimalPoint = value; break;
                    case "DecimalPointI": DecimalPointI = value; break;
                    case "DecimalPointV": DecimalPointV = value; break;
                    case "DisplayDimming": DisplayDimming = value; break;
                    case "Filter": Filter = value; break;
                    case "FirmwareVersion": FirmwareVersion = value; break;
                    case "FunctionType": FunctionType = value; break;
                    case "InputType": InputType = value; break;
                    case "Locked": Locked = value; break;
                    case "MeterAddress": MeterAddress = value; break;
                    case "OutputOption": OutputOption = value; break;
                    case "ProductId": ProductId = value; break;
                    case "Relay1FailSafe": Relay1FailSafe = value; break;
                    case "Relay1Mode": Relay1Mode = value; break;
                    case "Relay1SetPoint": Relay1SetPoint = value; break;
                    case "Relay1OnDelay": Relay1OnDelay = value; break;
                    case "Relay1ResetPoint": Relay1ResetPoint = value; break;
                    case "Relay1OffDelay": Relay1OffDelay = value; break;
                    case "Relay2FailSafe": Relay2FailSafe = value; break;
                    case "Relay2Mode": Relay2Mode = value; break;
                    case "Relay2SetPoint": Relay2SetPoint = value; break;
                    case "Relay2OnDelay": Relay2OnDelay = value; break;
                    case "Relay2ResetPoint": Relay2ResetPoint = value; break;
                    case "Relay2OffDelay": Relay2OffDelay = value; break;
                    case "RS422": RS422 = value; break;
                    case "TemperatureUnit": TemperatureUnit = value; break;
                    case "TemperatureSensor": TemperatureSensor = value; break;
                    case "TransmitDelay": TransmitDelay = value; break;
                    case "VoltageDisplay1": VoltageDisplay1 = value; break;
                    case "VoltageInput1": VoltageInput1 = value; break;
                    case "VoltageDisplay2": VoltageDisplay2 = value; break;
                    case "VoltageInput2": VoltageInput2 = value; break;
                    case "VoltageOutput1": VoltageOutput1 = value; break;
                    case "VoltageOutput2": VoltageOutput2 = value; break;
                    // Names not listed in the write table, including Password, are ignored without
                    // error, so a write by such a name leaves the object unchanged.
                    default: break;
                }
            }
        }
    }
}
