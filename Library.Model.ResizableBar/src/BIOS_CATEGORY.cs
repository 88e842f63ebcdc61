namespace Library.Model.ResizableBar
{
    /// <summary>
    /// Firmware variant of a card. Normal is the default value.
    /// </summary>
    public enum BIOS_CATEGORY
    {
        Normal,
        OC,
        LN2,
        Normal_beta,
        OC_beta,
    }
}
