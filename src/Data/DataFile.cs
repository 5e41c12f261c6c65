/*
 * Parses the emulator data file named by a TestConfig into an ordered list of sequence and value
 * points, checks that list against sequencing rules, and estimates how many flash pages it fills.
 * The constructor reads every line, skips lines without a comma, and turns each row into an
 * EmulatorDataPoint. Each point holds either a plain number or an error symbol looked up in the
 * Constants tables. CheckFile walks DataPoints in file order and reports the most severe
 * DataFileError it finds. GetExpectedNumberOfPages uses only the point count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MoteTestConfig2.Data {
    public class DataFile {
        public List<EmulatorDataPoint> DataPoints {get; private set;} = new List<EmulatorDataPoint>();

        public DataFile(TestConfig pConfig) {
            if (!File.Exists(pConfig.DataFile)) {
                throw new FileNotFoundException($"Data File not found: {pConfig.DataFile}");
            }
            var lDataFile = File.ReadAllLines(pConfig.DataFile);
            var lDone = false;
            // Every line is visited; lines without a comma, such as blank ones, add no point.
            for (var i = 0; i < lDataFile.Length && !lDone; i++) {
                try {
                    // All spaces are removed first, so "12, 150" and "12,150" parse alike; columns
                    // after the second are ignored.
                    var lLine = lDataFile[i].Replace(" ", string.Empty);
                    if (lLine.Contains(",")) {
                        var lValues = lLine.Split(',');
                        // ushort.Parse limits sequences to 0–65535; a non-numeric or out-of-range
                        // first column throws, and the catch below rewraps it with the line
                        // number.
                        var lSequence = ushort.Parse(lValues[0]);
                        ushort lValue = 0;
                        var lSymbol = lValues[1];
                        EmulatorDataPoint lDataPoint = null;
                        // A second column that parses as a ushort becomes a plain value with
                        // PointError left at NO_ERROR; ToString normalises it, so "007" is stored
                        // as "7".
                        if (ushort.TryParse(lSymbol, out lValue)) {
                            lDataPoint = new EmulatorDataPoint() {
                                Sequence = lSequence,
                                Value = lValue.ToString(),
                            };
                        }
                        else if (pConfig.FormatRev > 1000) {
                            // Symbols are accepted only when the config's FormatRev is above 1000.
                            // The four tables are tried in the order math, stability, data check,
                            // range, and the first table containing the symbol sets PointError.
                            if (Constants.MOTE_EMULATOR_MATH_ERRORS.ContainsKey(lSymbol)) {
                                lDataPoint = new EmulatorDataPoint() {
                                    Sequence = lSequence,
                                    Value = lSymbol,
                                    PointError = MoteEmulatorPointError.MATH_ERROR,
                                };
                            }
                            else if (Constants.MOTE_EMULATOR_STABILITY_ERRORS.ContainsKey(lSymbol)) {
                                lDataPoint = new EmulatorDataPoint() {
                                    Sequence = lSequence,
                                    Value = lSymbol,
                                    PointError = MoteEmulatorPointError.STABILITY_ERROR,
                                };
                            }
                            else if (Constants.MOTE_EMULATOR_DATA_CHECK_ERRORS.ContainsKey(lSymbol)) {
                                lDataPoint = new EmulatorDataPoint() {
                                    Sequence = lSequence,
                                    Value = lSymbol,
                                    PointError = MoteEmulatorPointError.DATA_CHECK_ERROR,
                                };
                            }
                            else if (Constants.MOTE_EMULATOR_RANGE_ERRORS.ContainsKey(lSymbol)) {
                                lDataPoint = new EmulatorDataPoint() {
                                    Sequence = lSequence,
                                    Value = lSymbol,
                                    PointError = MoteEmulatorPointError.RANGE_ERROR,
                                };
                            }
                            else {
                                // A symbol found in none of the tables aborts the whole load
                                // instead of skipping the row.
                                throw new Exception($"Invalid line: \"{lLine}\"");
                            }
                        }
                        else {
                            // Non-numeric values are rejected outright when FormatRev is 1000 or
                            // less.
                            throw new Exception($"Invalid line: \"{lLine}\"");
                        }
                        DataPoints.Add(lDataPoint);
                    }
                }
                catch (Exception ex) {
                    // Every parse failure, including the invalid-line ones above, is rewrapped
                    // with the 1-based line number, and the original is kept as the inner
                    // exception.
                    throw new Exception($"Failed to parse data file at line {i + 1}:\n{ex.Message}", ex);
                }
            }
        }

        /// <summary>
        /// An error only replaces the current result when its enum value is higher. The
        /// highest-valued DataFileError found therefore wins, and pErrorDescription describes the
        /// first point that reached that level.
        /// </summary>
        public DataFileError CheckFile(TestConfig pTestConfig, out string pErrorDescription) {
            var lDataFileError = DataFileError.NO_ERROR;
            pErrorDescription = null;
            // Starting at 1 means a first point numbered 2 passes, while a first point numbered 5
            // reports "Sequence 2 missing".
            var lPrevSequence = 1;

            foreach (var lDataPoint in DataPoints) {
                if (lDataPoint.Sequence > (lPrevSequence + 1) && lDataFileError < DataFileError.MISSING_SEQUENCE) {
                    lDataFileError = DataFileError.MISSING_SEQUENCE;
                    // For a jump from 7 to 10, the description names only 8, the first missing
                    // number.
                    pErrorDescription = $"Sequence {lPrevSequence + 1} missing";
                }
                // MAX_SEQ_NUMBER is the highest sequence accepted.
                if (lDataPoint.Sequence > Constants.MAX_SEQ_NUMBER && lDataFileError < DataFileError.SEQUENCE_OUT_OF_RANGE) {
                    lDataFileError = DataFileError.SEQUENCE_OUT_OF_RANGE;
                    pErrorDescription = $"Sequence {lDataPoint.Sequence} > {Constants.MAX_SEQ_NUMBER}";
                }
                if (lDataPoint.PointError == MoteEmulatorPointError.STABILITY_ERROR || lDataPoint.PointError == MoteEmulatorPointError.DATA_CHECK_ERROR) {
                    // Stability and data-check symbols are rejected on any sequence up to and
                    // including DEFAULT_DATA_CHECK_START_TIME.
                    if (lDataPoint.Sequence <= Constants.DEFAULT_DATA_CHECK_START_TIME && lDataFileError < DataFileError.STABILITY_DATACHECK_BEFORE_DATACHECK_START) {
                        lDataFileError = DataFileError.STABILITY_DATACHECK_BEFORE_DATACHECK_START;
                        pErrorDescription = $"Sequence {lDataPoint.Sequence} has value of {lDataPoint.Value}.\nThis value cannot be used on or before point {Constants.DEFAULT_DATA_CHECK_START_TIME}";
                    }
                }

                lPrevSequence = lDataPoint.Sequence;
            }

            // After the loop lPrevSequence is the last point's sequence, or 1 if there were no
            // points. For example, FirstPointTime 300 against a last sequence of 288 raises
            // SEQUENCE_PAST_END_SEQ, and an empty file fails whenever FirstPointTime exceeds 1.
            if (pTestConfig.FirstPointTime > lPrevSequence && lDataFileError < DataFileError.SEQUENCE_PAST_END_SEQ) {
                lDataFileError = DataFileError.SEQUENCE_PAST_END_SEQ;
                pErrorDescription = $"Start seq {pTestConfig.FirstPointTime} > last seq {lPrevSequence}";
            }

            return lDataFileError;
        }

        public int GetExpectedNumberOfPages() {
            // The double cast avoids integer division so a partial page still counts: 10 points at
            // 4 per page gives ceil(2.5) = 3, and no points gives 0.
            return (int)Math.Ceiling(DataPoints.Count / (double)Constants.NUM_POINTS_PER_FLASH_PAGE);
        }
    }
}
