/*
 * One parsed data-file row: sequence number, value text and error category.
 */
namespace MoteTestConfig2.Data {
    public class EmulatorDataPoint {
        public int Sequence { get; set; }
        public string Value { get; set; }
        public MoteEmulatorPointError PointError { get; set; }
    }
}
