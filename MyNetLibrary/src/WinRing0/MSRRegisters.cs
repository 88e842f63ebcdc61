namespace MyNetLibrary.WinRing0
{
    /// <summary>
    /// MSR addresses defined by Intel or AMD
    /// </summary>
    public enum MSRRegisters
    {
        /// <summary>
        /// Core thread count
        /// </summary>
        CORE_THREAD_COUNT = 53,

        /// <summary>
        /// Platform Information
        /// </summary>
        PLATFORM_INFO = 206,

        /// <summary>
        /// Overclocking Mailbox
        /// </summary>
        OVERCLOCKING_MAILBOX = 336,

        /// <summary>
        /// Flex Ratio
        /// </summary>
        FLEX_RATIO = 404,

        /// <summary>
        /// IA32 Perf Status
        /// </summary>
        IA32_PERF_STATUS = 408,

        /// <summary>
        /// IA32 Perf Control
        /// </summary>
        IA32_PERF_CTL = 409,

        /// <summary>
        /// IA32 Therm Status Msr
        /// </summary>
        IA32_THERM_STATUS_MSR = 412, //0x19C  core temperature of current logical CPU

        /// <summary>
        /// IA32 Misc Enable
        /// </summary>
        IA32_MISC_ENABLE = 416,

        /// <summary>
        /// IA32 Temperature Target
        /// </summary>
        IA32_TEMPERATURE_TARGET = 418, //0x1A2 temperature target of current logical CPU

        /// <summary>
        /// Turbo Ratio Limit
        /// </summary>
        TURBO_RATIO_LIMIT = 429,

        /// <summary>
        /// Turbo Ratio Limit1
        /// </summary>
        TURBO_RATIO_LIMIT1 = 430,

        /// <summary>
        /// Turbo Ratio Limit2
        /// </summary>
        TURBO_RATIO_LIMIT2 = 431,

        /// <summary>
        /// IA32 Package Therm Status
        /// </summary>
        IA32_PACKAGE_THERM_STATUS = 433, //0x1B1 core temperature of whole CPU

        /// <summary>
        /// Power Ctl
        /// </summary>
        POWER_CTL = 508,

        /// <summary>
        /// Vr Current Config
        /// </summary>
        VR_CURRENT_CONFIG = 1537,

        /// <summary>
        /// Package Power Sku Unit
        /// </summary>
        PACKAGE_POWER_SKU_UNIT = 1542, //0x606 Package Power SKU Unit

        /// <summary>
        /// Package Power Limit
        /// </summary>
        PACKAGE_POWER_LIMIT = 1552, //0x610 Package Power Limit

        /// <summary>
        /// Pkg Energy Status
        /// </summary>
        PKG_ENERY_STATUS = 1553, //0x611 Package Energy Status

        /// <summary>
        /// Package Power Sku
        /// </summary>
        PACKAGE_POWER_SKU = 1556,

        /// <summary>
        /// Dram Energy Status
        /// </summary>
        DRAM_ENERGY_STATUS = 1561, //0x619 DRAM Energy Status

        /// <summary>
        /// Ring Ratio Limit
        /// </summary>
        RING_RATIO_LIMIT = 1568,

        /// <summary>
        /// Ring Perf Status
        /// </summary>
        RING_PERF_STATUS = 1569,

        /// <summary>
        /// PP0 Energy Status
        /// </summary>
        PP0_ENERY_STATUS = 1593, //0x639 PP0 Energy Status

        /// <summary>
        /// PP1 Energy Status
        /// </summary>
        PP1_ENERY_STATUS = 1601, //0x641 PP1 Energy Status

        /// <summary>
        /// IA Perf Limit Reasons
        /// </summary>
        IA_PERF_LIMIT_REASONS = 1615,
        
    }
}
