/*
 * Reads a test configuration of "Name, Value" lines into this object's public properties by
 * reflection, stopping at an END_OF_FILE line. It then makes sure a valid serial number and
 * passkey exist, generating replacements and writing them back to the file when they are missing
 * or invalid. SetSerialNumberField, SetSerialNumber and SetMoteId each update properties and
 * rewrite the file at FilePath, which the constructor sets. MoteId, SerialNumber and PassKey raise
 * PropertyChanged through ViewModelBase.SetProperty, including when they are set during parsing.
 */
using MoteTestConfig2.Models;
using System;
using System.IO;
using System.Linq;

namespace MoteTestConfig2.Data {
    public class TestConfig : ViewModelBase {

        public string FileName { get; set; }
        public string FilePath { get; private set; }
        public string TestId { get; set; }
        public string TestDescription { get; set; }
        public string TestRev { get; set; }
        public string Originator { get; set; }
        public int FormatRev { get; set; }
        private string _MoteId;
        private string _SerialNumber;
        private string _Passkey;
        public string MoteId {
            get { return _MoteId; }
            set { SetProperty(ref _MoteId, value);}
        }
        public string SerialNumber {
            get { return _SerialNumber; }
            set { SetProperty(ref _SerialNumber, value); }
        }
        public string PassKey {
            get { return _Passkey; }
            set { SetProperty(ref _Passkey, value); }
        }
        /// <summary>
        /// 65535 marks "not set", and the getter then derives minutes from UseLifeDays: 14 days
        /// gives 14 × 1440 = 20160. Assigning 65535 also falls back to days.
        /// </summary>
        private int _UseLifeMinutes = 65535;
        public int UseLifeDays { get; set; }
        public int UseLifeMinutes {
            get { return _UseLifeMinutes == 65535 ? UseLifeDays * (24 * 60) : _UseLifeMinutes; }
            set { _UseLifeMinutes = value; }
        }
        public int ShelfLifeMonth { get; set; }
        public int ShelfLifeDay { get; set; }
        public int ShelfLifeYear { get; set; }
        public int SensorWarmingTime { get; set; }
        public int FirstPointTime { get; set; }
        public bool BatteryTest { get; set; }
        public int BatteryStartLevel { get; set; }
        public int BatteryDecrement { get; set; }
        public int BatteryLowThreshold { get; set; }
        public bool FlashUpdate { get; set; }
        public bool OnDemandMote { get; set; }
        public string DataFile { get; set; }
        public string ApplicationFile { get; set; }

        public TestConfig(string pFilePath) {
            if (!File.Exists(pFilePath)) {
                throw new FileNotFoundException($"Test config not found: {pFilePath}");
            }

            FilePath = pFilePath;
            FileName = Path.GetFileName(pFilePath);
            var lConfigLines = File.ReadAllLines(pFilePath);
            var lDone = false;

            for (var i = 0; i < lConfigLines.Length && !lDone; i++) {
                try {
                    // Removing spaces lets "Serial Number" match the SerialNumber property and
                    // "Mote Id" match MoteId; values lose their spaces too.
                    var lLine = lConfigLines[i].Replace(" ", string.Empty);
                    // Contains is used, so a line with END_OF_FILE anywhere ends parsing and later
                    // lines are ignored.
                    if (lLine.Contains("END_OF_FILE")) {
                        lDone = true;
                    }
                    else if (lLine.Contains(",")) {
                        // Only the first two columns are used, so a value containing a comma is
                        // cut at that comma.
                        var lName = lLine.Split(',')[0];
                        var lValue = lLine.Split(',')[1];
                        // Set known property values
                        foreach (var lProperty in GetType().GetProperties()) {
                            // Names must match a public property name exactly, including case;
                            // unknown names are ignored.
                            if (lName == lProperty.Name) {
                                if (lProperty.PropertyType == typeof(int)) {
                                    // A non-numeric value for an int or uint property throws, and
                                    // the catch below rewraps it with the 1-based line number.
                                    lProperty.SetValue(this, int.Parse(lValue));
                                }
                                else if (lProperty.PropertyType == typeof(uint)) {
                                    lProperty.SetValue(this, uint.Parse(lValue));
                                }
                                else if (lProperty.PropertyType == typeof(bool)) {
                                    // Booleans are true only for ON in any letter case; any other
                                    // text, OFF included, gives false.
                                    var lOnOff = (lValue.ToUpper() == "ON");
                                    lProperty.SetValue(this, lOnOff);
                                }
                                else {
                                    // Every other property type, including string, receives the
                                    // raw text.
                                    lProperty.SetValue(this, lValue);
                                }
                                continue;
                            }
                        }
                    }
                }
                catch (Exception ex) {
                    throw new Exception($"Failed to parse test config at line {i + 1}: {ex.Message}", ex);
                }
            }
            // With no serial, both a random serial and a passkey are generated; with a serial but
            // no passkey, the serial is kept and only a passkey is generated.
            if (String.IsNullOrEmpty(SerialNumber)) {
                SetSerialNumberField(Constants.GetRandomSerialNumber(), Constants.GetCryptoRandomPasskey(true));
            }
            else if (String.IsNullOrEmpty(PassKey)) {
                SetSerialNumberField(SerialNumber, Constants.GetCryptoRandomPasskey(true));
            }
            else {
                // The parser already removed spaces, so this puts " - " around each hyphen,
                // turning "AB-CD" into "AB - CD", before validation.
                PassKey = PassKey.Replace(" ", string.Empty).Replace("-", " - ");
                var lInvalidSerial = !Constants.IsValidSerialNumber(SerialNumber);
                var lInvalidPasskey = !Constants.IsValidPassKey(PassKey);
                // Only the invalid part is regenerated, and the valid one is written back
                // unchanged.
                if (lInvalidSerial || lInvalidPasskey) {
                    var lSerialNumber = SerialNumber;
                    var lPasskey = PassKey;
                    if (lInvalidSerial) {
                        lSerialNumber = Constants.GetRandomSerialNumber();
                    }
                    if (lInvalidPasskey) {
                        lPasskey = Constants.GetCryptoRandomPasskey(true);
                    }
                    SetSerialNumberField(lSerialNumber, lPasskey);
                }
            }
        }
        public void SetSerialNumberField(string pSerialNumber, string pPasskey) {
            // When either line is absent, the moteid or serial line is overwritten with a serial
            // line followed by a new passkey line. A pairingcode line, if present, becomes a
            // passkey line. When both lines are present, even if empty, both are rewritten.
            if (SerialNumber == null || PassKey == null) {
                // Only the first line containing moteid or serialnumber is replaced. The inserted
                // PassKey line shifts later lines down before the pairingcode search runs.
                var lLines = File.ReadAllLines(FilePath).ToList();
                var lFoundSerial = false;
                for (var i = 0; i < lLines.Count && !lFoundSerial; i++) {
                    var lName = lLines[i].ToLower().Replace(" ", string.Empty);
                    if (lName.Contains("moteid") || lName.Contains("serialnumber")) {
                        lLines[i] = $"Serial Number, {pSerialNumber}";
                        lLines.Insert(i + 1, $"PassKey, {pPasskey}");
                        lFoundSerial = true;
                    }
                }
                var lFoundPasskey = false;
                for (var i = 0; i < lLines.Count && !lFoundPasskey; i++) {
                    if (lLines[i].ToLower().Replace(" ", string.Empty).Contains("pairingcode")) {
                        lLines[i] = $"PassKey, {pPasskey}";
                        lFoundPasskey = true;
                        // Setting lFoundSerial here means a file with only a pairingcode line
                        // still gets written.
                        lFoundSerial = true;
                    }
                }
                // If neither line is found, the file and the SerialNumber and PassKey properties
                // stay unchanged.
                if (lFoundSerial) {
                    SerialNumber = pSerialNumber;
                    PassKey = pPasskey;
                    // Joining with NewLine writes no trailing line break.
                    File.WriteAllText(FilePath, string.Join(System.Environment.NewLine, lLines));
                }
            }
            else {
                SetSerialNumber(pSerialNumber, pPasskey);
            }
        }
        /// <summary>
        /// Replaces every occurrence of the old id text anywhere in the file, not just on the
        /// MoteId line. A file without an old id gets a MoteId line at the top.
        /// </summary>
        public void SetMoteId(string pMoteId) {
            var lOldId = MoteId;
            // MoteId is updated, raising PropertyChanged, before the file is read and rewritten.
            MoteId = pMoteId;
            var lText = File.ReadAllText(FilePath);
            File.WriteAllText(FilePath, string.IsNullOrEmpty(lOldId) ? $"Mote Id, {MoteId}{System.Environment.NewLine}{lText}" : lText.Replace(lOldId, MoteId));
        }
        public void SetSerialNumber(string pSerialNumber, string pPassKey) {
            // Properties are set first. Then every line that, after lowercasing and removing
            // spaces, contains serialnumber is replaced, and otherwise any line containing passkey
            // is replaced. No line is added when neither exists.
            PassKey = pPassKey;
            SerialNumber = pSerialNumber;
            var lLines = File.ReadAllLines(FilePath).ToList();
            for (var i = 0; i < lLines.Count; i++) {
                if(lLines[i].ToLower().Replace(" ", string.Empty).Contains("serialnumber")) {
                    lLines[i] = $"Serial Number, {pSerialNumber}";
                }
                else if (lLines[i].ToLower().Replace(" ", string.Empty).Contains("passkey")) {
                    lLines[i] = $"PassKey, {pPassKey}";
                }
            }
            File.WriteAllText(FilePath, string.Join(System.Environment.NewLine, lLines));
        }
    }
}
