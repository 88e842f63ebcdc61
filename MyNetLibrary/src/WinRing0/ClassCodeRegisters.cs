/*
 * PCI class codes, each packing base class, subclass and interface bytes.
 */
namespace MyNetLibrary.WinRing0
{
    public enum ClassCodeRegisters
    {
        VGA_COMPATIBLE_CONTROLLER = 0x030000,
        PCI_TO_PCI_BRIDGE = 0x060400,
        /// <summary>
        /// Differs from the plain bridge only in its low byte.
        /// </summary>
        PCI_TO_PCI_BRIDGE_SUBTRACTIVE_DECODE = 0x060401,
    }
}
