/*
 * Holds the numbered enumerations shared by the data layer. These cover sensor result codes for
 * math, stability, range, trend and data-check state, the per-point error category, and the
 * data-file check results used by DataFile. They also cover exit codes for the command-line
 * interface and the external hex-merge and programming tools. Values are written out explicitly,
 * and several types skip numbers.
 */
namespace MoteTestConfig2.Data {
    public enum CGM_DataCheck_T {
        NO_DATA_ALERT_CONDITION = 0,
        UNSTABLE_SENSOR_ALERT_CONDITION = 1,
        LOW_ALERT_CONDITION = 2,
        HIGH_ALERT_CONDITION = 3,
        FALLING_ALERT_CONDITION = 4,
        RISING_ALERT_CONDITION = 5,
        BELOW_REPORTABLE_RANGE_ALERT_CONDITION = 6,
        ABOVE_REPORTABLE_RANGE_ALERT_CONDITION = 7,
        URGENT_LOW_ALERT_CONDITION = 8,
        URGENT_SOON_LOW_ALERT_CONDITION = 9,
        REPLACE_SENSOR_ALERT_CONDITION = 10,
    }

    public enum CGM_MathError_T {
        NO_MATH_ERROR = 0,
        INVALID_PARAMETER_MATH_ERROR = 1,
        SEQUENCE_NUMBER_ORDER_MATH_ERROR = 2,
        INVALID_SEQUENCE_NUMBER_MATH_ERROR = 3,
        ADC_COUNTS_MATH_ERROR = 4,
        NULL_POINTER_MATH_ERROR = 5,
        DIVIDE_BY_ZERO_MATH_ERROR = 6,
    }

    public enum CGM_Range_T {
        CGM_NO_RANGE = 0,
        CGM_BELOW_RANGE = 1,
        CGM_IN_RANGE = 2,
        CGM_ABOVE_RANGE = 3,
    }

    public enum CGM_StabilityCheck_T {
        NO_STABILITY_CHECK_ERROR = 0,
        NEGATIVE_NUMBER_CHECK_ERROR = 1,
        /// <summary>
        /// UNUSED_CHECK_ERROR_1 and _2 occupy 2 and 3, so MAX_EXCURSION_CHECK_ERROR and the members
        /// after it keep the numbers 4 to 6.
        /// </summary>
        UNUSED_CHECK_ERROR_1 = 2,
        UNUSED_CHECK_ERROR_2 = 3,
        MAX_EXCURSION_CHECK_ERROR = 4,
        SHORT_DETECTED_ERROR = 5,
        NO_BIAS_VOLTAGE_ERROR = 6,
    }

    /// <summary>
    /// Values run from rising alarm (1) through steady (4) to falling alarm (7), with CGM_NO_TREND
    /// as 0 and the default.
    /// </summary>
    public enum CGM_Trend_T {
        CGM_NO_TREND = 0,
        CGM_RISING_ALARM = 1,
        CGM_RISING_ALERT = 2,
        CGM_RISING = 3,
        CGM_STEADY = 4,
        CGM_FALLING = 5,
        CGM_FALLING_ALERT = 6,
        CGM_FALLING_ALARM = 7,
    }

    /// <summary>
    /// Each failure code names the step that failed, from reading the board id through erase, load
    /// and reset.
    /// </summary>
    public enum CommandLineInterfaceErrorCodes {
        NO_ERROR = 0,
        FATAL_EXCEPTION = 1,
        BOARD_ID_IS_NOT_NUMBER = 2,
        BOARD_IS_NOT_CONNECTED = 3,
        FAILED_TO_ERASE_BOARD = 4,
        FAILED_TO_LOAD_BOARD = 5,
        FAILED_TO_RESET_BOARD = 6,
    }

    /// <summary>
    /// CheckFile compares these with &lt;, so the numbers rank severity: a later member overrides
    /// an earlier one in its result, and renumbering changes which error is reported.
    /// </summary>
    public enum DataFileError {
        NO_ERROR = 0,
        MISSING_SEQUENCE = 1,
        SEQUENCE_OUT_OF_ORDER = 2,
        SEQUENCE_OUT_OF_RANGE = 3,
        EXCESS_ROWS = 4,
        SEQUENCE_PAST_END_SEQ = 5,
        STABILITY_DATACHECK_BEFORE_DATACHECK_START = 6,
    }

    /// <summary>
    /// Numbers are sparse, with 2, 4–10 and others skipped, so a member's value can't be inferred
    /// from its position. Members with the same name in NrfjprogErrorCodesType carry the same
    /// numbers.
    /// </summary>
    public enum MergehexErrorCodesType {
        Success = 0,
        MergehexError = 1,
        MemoryAllocationError = 3,
        InvalidArgumentError = 11,
        InsufficientArgumentsError = 12,
        IncompatibleArgumentsError = 13,
        DuplicatedArgumentsError = 14,
        NoOperationError = 15,
        FileNotFoundError = 51,
        InvalidHexFileError = 52,
        NoWritePermissionError = 56,
        ConflictError = 60,
    }

    /// <summary>
    /// DataFile leaves numeric points at NO_ERROR, the default 0, and assigns one of the other four
    /// according to which Constants symbol table matched. CheckFile singles out STABILITY_ERROR and
    /// DATA_CHECK_ERROR for its start-time rule.
    /// </summary>
    public enum MoteEmulatorPointError {
        NO_ERROR = 0,
        MATH_ERROR = 1,
        STABILITY_ERROR = 2,
        DATA_CHECK_ERROR = 3,
        RANGE_ERROR = 4,
    }

    /// <summary>
    /// Values 0 to 74 are error codes and 100 to 104 are named as warnings. Gaps such as 4–10, 29
    /// and 35 are not members, so casting an unlisted code gives an unnamed value.
    /// </summary>
    public enum NrfjprogErrorCodesType {
        Success = 0,
        NrfjprogError = 1,
        NrfjprogOutdatedError = 2,
        MemoryAllocationError = 3,
        InvalidArgumentError = 11,
        InsufficientArgumentsError = 12,
        IncompatibleArgumentsError = 13,
        DuplicatedArgumentsError = 14,
        NoOperationError = 15,
        UnavailableOperationBecauseProtectionError = 16,
        UnavailableOperationInFamilyError = 17,
        WrongFamilyForDeviceError = 18,
        UnavailableOperationBecauseMpuConfiguration = 19,
        NrfjprogDllNotFoundError = 20,
        NrfjprogDllLoadFailedError = 21,
        NrfjprogDllFunctionLoadFailedError = 22,
        NrfjprogDllNotImplementedError = 23,
        NrfjprogIniSyntaxError = 24,
        NrfjprogIniNotFoundError = 25,
        NrfjprogIniCannotBeOpenedError = 26,
        NrfjprogIniFamilyMissingError = 27,
        NrfjprogIniClockspeedMissingError = 28,
        JLinkARMDllNotFoundError = 30,
        JLinkARMDllInvalidError = 31,
        JLinkARMDllFailedToOpenError = 32,
        JLinkARMDllError = 33,
        JLinkARMDllTooOldError = 34,
        UnavailableOperationBecauseCoprocessorDisabled = 36,
        UnavailableOperationBecauseTrustZone = 37,
        UnavailableOperationBecauseBPROT = 38,
        InvalidSerialNumberError = 40,
        NoDebuggersError = 41,
        NotPossibleToConnectError = 42,
        LowVoltageError = 43,
        FileNotFoundError = 51,
        InvalidHexFileError = 52,
        FicrReadError = 53,
        WrongArgumentError = 54,
        VerifyError = 55,
        NoWritePermissionError = 56,
        NVMCOperationError = 57,
        FlashNotErasedError = 58,
        RamIsOffError = 59,
        NoReadPermissionError = 60,
        NoExternalMemoryConfiguredError = 61,
        RecoverFailed = 62,
        InternalError = 63,
        NrfjprogQspiIniNotFoundError = 70,
        NrfjprogQspiIniCannotBeOpenedError = 71,
        NrfjprogQspiSyntaxError = 72,
        NrfjprogQspiIniParsingError = 73,
        NrfjprogQspiIniCustomMissingError = 74,
        FicrOperationWarning = 100,
        UnalignedPageEraseWarning = 101,
        NoLogWarning = 102,
        UicrWriteOperationWithoutEraseWarning = 103,
        VeryLongOperationWarning = 104,
    }
}
