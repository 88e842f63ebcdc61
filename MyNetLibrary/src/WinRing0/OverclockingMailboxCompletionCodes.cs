namespace MyNetLibrary.WinRing0
{
    /// <summary>
    /// Overclocking Mailbox Completion Codes
    /// </summary>
    public enum OverclockingMailboxCompletionCodes
    {
        /// <summary>
        ///PASS
        /// </summary>
        PASS = 0x00,

        /// <summary>
        ///OC_LOCKED
        /// </summary>
        OC_LOCKED = 0x01,

        /// <summary>
        ///DOMAIN_NOT_SUPPORT
        /// </summary>
        DOMAIN_NOT_SUPPORT = 0x02,

        /// <summary>
        ///RATIO_EXCEEDS_LIMITS
        /// </summary>
        RATIO_EXCEEDS_LIMITS = 0x03,

        /// <summary>
        ///VOLTAGE_EXCEEDS_LIMITS
        /// </summary>
        VOLTAGE_EXCEEDS_LIMITS = 0x04,

        /// <summary>
        ///DOMAIN_NOT_SUPPORT_OK
        /// </summary>
        DOMAIN_NOT_SUPPORT_OK = 0x05,
    }
}
