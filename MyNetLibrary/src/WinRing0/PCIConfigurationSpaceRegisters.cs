namespace MyNetLibrary.WinRing0
{
    /// <summary>
    /// PCI Configuration Space Registers
    /// </summary>
    public enum PCIConfigurationSpaceRegisters
    {
        /// <summary>
        /// Vendor ID register
        /// </summary>
        VendorID = 0x00,

        /// <summary>
        /// Device ID register
        /// </summary>
        DeviceID = 0x02,

        /// <summary>
        /// Revision ID register
        /// </summary>
        RevisionID = 0x08,

        /// <summary>
        /// Secondary Bus Number
        /// </summary>
        SecondaryBusNumber = 0x19,

        /// <summary>
        /// Capability Pointer register
        /// </summary>
        CapabilityPointer = 0x34,

        /// <summary>
        /// MCH Base Address register
        /// </summary>
        MCHBAR = 0x48,
    }
}
