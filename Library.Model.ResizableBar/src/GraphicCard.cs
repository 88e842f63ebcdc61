/*
 * Reads the first GPU's name, video BIOS version and PCI subsystem IDs through NvApi once, in the
 * constructor, and turns them into read-only flags and categories. Two fixed lookup tables drive
 * every check. One maps a subsystem ID and BIOS category to a minimum BIOS version string. The
 * other maps a subsystem ID and exact installed version to a category. Each property is set once
 * in the constructor and never changes. Its values depend on how far the NvApi calls got before
 * one failed.
 */
using ManagedNvApi;
using System;
using System.Collections.Generic;

namespace Library.Model.ResizableBar
{
    /// <summary>
    /// Implements Interface.IModelCheck by running every check in the constructor. Callers only
    /// read the resulting properties or call the public check methods with their own IDs.
    /// </summary>
    public class GraphicCard : Interface.IModelCheck
    {
        /// <summary>
        /// Can be null. In that case the constructor skips all queries and every property keeps its
        /// default value.
        /// </summary>
        private readonly NvApi _nvapi;
        /// <summary>
        /// Minimum BIOS version per (subsystem ID, category) pair. CheckModelSupport, GetCategory
        /// and CheckBIOSSupport scan its keys by SSID, and CheckBIOSSupport compares the installed
        /// version against its values.
        /// </summary>
        private readonly Dictionary<Key, string> _ssidBIOSVersions;
        /// <summary>
        /// Exact (subsystem ID, installed version) to category map. Only CheckCategory reads it,
        /// and any pair not listed falls back to Normal.
        /// </summary>
        private readonly Dictionary<SSIDVersion, BIOS_CATEGORY> _ssidVersionCategorys;

        /// <summary>
        /// The address passed to both Hardware.R0 calls in CheckCSM.
        /// </summary>
        const UInt64 _vbiosAddress = 0xC0000;

        /// <summary>
        /// True only when the SVID read in the constructor equals the value tested in
        /// CheckJALNOVEX. It stays false if the PCI identifier query fails.
        /// </summary>
        public bool IsJALNOVEX { get; private set; }

        public string ModelName {  get; private set; }

        public string BIOSVersion { get; private set; }

        /// <summary>
        /// True when the SSID has at least one entry of any category in _ssidBIOSVersions.
        /// </summary>
        public bool IsModelSupport { get; private set; }

        /// <summary>
        /// Set from the BIOS version check ANDed with the negated CSM result. It stays false
        /// whenever NvApi is null or the PCI query fails.
        /// </summary>
        public bool IsReady { get; private set; }

        /// <summary>
        /// Defaults to the enum's zero value if the PCI query never succeeds. After a successful
        /// query it is Normal unless the SSID and version pair is listed.
        /// </summary>
        public BIOS_CATEGORY Category { get; private set; }

        /// <summary>
        /// Stays null unless the PCI query succeeds. An unknown SSID then gives an empty list
        /// rather than null.
        /// </summary>
        public List<BIOS_CATEGORY> Categorys { get; private set; }

        /// <summary>
        /// Low 16 bits of the PCI subsystem ID.
        /// </summary>
        public ushort SVID { get; private set; }

        /// <summary>
        /// High 16 bits of the PCI subsystem ID, and the key used by every table lookup.
        /// </summary>
        public ushort SSID { get; private set; }
        /// <summary>
        /// Result of CheckCSM. It also blocks IsReady when true.
        /// </summary>
        public bool IsCSM { get; private set; }

        /// <summary>
        /// Builds both tables first because the checks at the end of the constructor read them. It
        /// then queries NvApi in three stages, where each later stage depends only on the PCI query
        /// succeeding.
        /// </summary>
        public GraphicCard(NvApi nvapi)
        {
            _nvapi = nvapi;
            // Several SSIDs list only a Normal entry, while others add OC or LN2. GetCategory
            // therefore returns one to three categories depending on the SSID.
            _ssidBIOSVersions = new Dictionary<Key, string>()
            {
                // https://www.nvidia.com/en-us/geforce/news/rtx-30-series-resizable-bar-support/
                { new Key(0x3998, BIOS_CATEGORY.Normal), "94.02.42.C0.17" },
                { new Key(0x3998, BIOS_CATEGORY.OC), "94.02.42.C0.0F" },
                { new Key(0x3998, BIOS_CATEGORY.LN2), "94.02.42.C0.0C" },
                { new Key(0x3999, BIOS_CATEGORY.Normal), "94.02.42.C0.17" },
                { new Key(0x3999, BIOS_CATEGORY.OC), "94.02.42.C0.0F" },
                { new Key(0x3999, BIOS_CATEGORY.LN2), "94.02.42.C0.0C" },
                { new Key(0x3979, BIOS_CATEGORY.Normal), "94.02.42.C0.10" },
                { new Key(0x3978, BIOS_CATEGORY.Normal), "94.02.42.80.C2" },
                { new Key(0x3975, BIOS_CATEGORY.Normal), "94.02.42.C0.10" },
                { new Key(0x3973, BIOS_CATEGORY.Normal), "94.02.42.C0.16" },
                { new Key(0x3971, BIOS_CATEGORY.Normal), "94.02.42.C0.16" },
                { new Key(0x3985, BIOS_CATEGORY.Normal), "94.02.42.80.28" },
                { new Key(0x3985, BIOS_CATEGORY.OC), "94.02.42.80.FB" },
                { new Key(0x3987, BIOS_CATEGORY.Normal), "94.02.42.80.AD" },
                { new Key(0x3987, BIOS_CATEGORY.OC), "94.02.42.80.27" },
                { new Key(0x3988, BIOS_CATEGORY.Normal), "94.02.42.C0.0E" },
                { new Key(0x3988, BIOS_CATEGORY.OC), "94.02.42.C0.11" },
                { new Key(0x3989, BIOS_CATEGORY.Normal), "94.02.42.80.3C" },
                { new Key(0x3989, BIOS_CATEGORY.OC), "94.02.42.80.3D" },
                { new Key(0x3981, BIOS_CATEGORY.Normal), "94.02.42.C0.09" },
                { new Key(0x3981, BIOS_CATEGORY.OC), "94.02.42.C0.0D" },
                { new Key(0x3982, BIOS_CATEGORY.Normal), "94.02.42.C0.05" },
                { new Key(0x3982, BIOS_CATEGORY.OC), "94.02.42.C0.02" },
                { new Key(0x3983, BIOS_CATEGORY.Normal), "94.02.42.C0.03" },
                { new Key(0x3983, BIOS_CATEGORY.OC), "94.02.42.C0.06" },
                { new Key(0x3986, BIOS_CATEGORY.Normal), "94.02.42.C0.05" },
                { new Key(0x3986, BIOS_CATEGORY.OC), "94.02.42.C0.02" },
                { new Key(0x3951, BIOS_CATEGORY.Normal), "94.02.71.80.8C" },
                { new Key(0x3953, BIOS_CATEGORY.Normal), "94.02.71.80.8C" },
                { new Key(0x3955, BIOS_CATEGORY.Normal), "94.02.71.80.8B" },
                { new Key(0x3958, BIOS_CATEGORY.Normal), "94.02.71.80.8D" },
                { new Key(0x3959, BIOS_CATEGORY.Normal), "94.02.71.80.8B" },
                { new Key(0x3965, BIOS_CATEGORY.Normal), "94.02.71.80.8A" },
                { new Key(0x3965, BIOS_CATEGORY.OC), "94.02.71.80.87" },
                { new Key(0x3967, BIOS_CATEGORY.Normal), "94.02.71.80.74" },
                { new Key(0x3967, BIOS_CATEGORY.OC), "94.02.71.80.86" },
                { new Key(0x3968, BIOS_CATEGORY.Normal), "94.02.71.80.88" },
                { new Key(0x3968, BIOS_CATEGORY.OC), "94.02.71.80.89" },
                { new Key(0x3969, BIOS_CATEGORY.Normal), "94.02.71.80.74" },
                { new Key(0x3969, BIOS_CATEGORY.OC), "94.02.71.80.86" },
                { new Key(0x3889, BIOS_CATEGORY.Normal), "94.02.42.C0.14" },
                { new Key(0x3888, BIOS_CATEGORY.Normal), "94.02.42.C0.0A" },
                { new Key(0x3885, BIOS_CATEGORY.Normal), "94.02.42.C0.14" },
                { new Key(0x3883, BIOS_CATEGORY.Normal), "94.02.42.C0.13" },
                { new Key(0x3881, BIOS_CATEGORY.Normal), "94.02.42.C0.13" },
                { new Key(0x3895, BIOS_CATEGORY.Normal), "94.02.42.80.51" },
                { new Key(0x3895, BIOS_CATEGORY.OC), "94.02.42.80.52" },
                { new Key(0x3897, BIOS_CATEGORY.Normal), "94.02.42.80.16" },
                { new Key(0x3897, BIOS_CATEGORY.OC), "94.02.42.80.31" },
                { new Key(0x3898, BIOS_CATEGORY.Normal), "94.02.42.C0.04" },
                { new Key(0x3898, BIOS_CATEGORY.OC), "94.02.42.80.FC" },
                { new Key(0x3899, BIOS_CATEGORY.Normal), "94.02.42.80.24" },
                { new Key(0x3899, BIOS_CATEGORY.OC), "94.02.42.80.25" },
                { new Key(0x4889, BIOS_CATEGORY.Normal), "94.02.71.40.B4" },
                { new Key(0x4888, BIOS_CATEGORY.Normal), "94.02.71.40.D5" },
                { new Key(0x4885, BIOS_CATEGORY.Normal), "94.02.71.40.B4" },
                { new Key(0x4883, BIOS_CATEGORY.Normal), "94.02.71.40.B7" },
                { new Key(0x4881, BIOS_CATEGORY.Normal), "94.02.71.40.B7" },
                { new Key(0x4895, BIOS_CATEGORY.Normal), "94.02.71.40.B5" },
                { new Key(0x4895, BIOS_CATEGORY.OC), "94.02.71.40.B6" },
                { new Key(0x4897, BIOS_CATEGORY.Normal), "94.02.71.40.AA" },
                { new Key(0x4897, BIOS_CATEGORY.OC), "94.02.71.40.A9" },
                { new Key(0x4898, BIOS_CATEGORY.Normal), "94.02.71.40.DA" },
                { new Key(0x4898, BIOS_CATEGORY.OC), "94.02.71.40.DB" },
                { new Key(0x4899, BIOS_CATEGORY.Normal), "94.02.71.40.CB" },
                { new Key(0x4899, BIOS_CATEGORY.OC), "94.02.71.40.CC" },
                { new Key(0x3785, BIOS_CATEGORY.Normal), "94.04.5A.00.FA" },
                { new Key(0x3783, BIOS_CATEGORY.Normal), "94.04.5A.00.F9" },
                { new Key(0x3781, BIOS_CATEGORY.Normal), "94.04.5A.00.F9" },
                { new Key(0x3795, BIOS_CATEGORY.Normal), "94.04.5A.40.01" },
                { new Key(0x3795, BIOS_CATEGORY.OC), "94.04.5A.40.02" },
                { new Key(0x3797, BIOS_CATEGORY.Normal), "94.04.5A.00.F0" },
                { new Key(0x3797, BIOS_CATEGORY.OC), "94.04.5A.00.F2" },
                { new Key(0x3755, BIOS_CATEGORY.Normal), "94.04.3A.80.37" },
                { new Key(0x3753, BIOS_CATEGORY.Normal), "94.04.3A.40.5D" },
                { new Key(0x3751, BIOS_CATEGORY.Normal), "94.04.3A.40.5D" },
                { new Key(0x3765, BIOS_CATEGORY.Normal), "94.04.3A.40.C2" },
                { new Key(0x3765, BIOS_CATEGORY.OC), "94.04.3A.40.D2" },
                { new Key(0x3767, BIOS_CATEGORY.Normal), "94.04.3A.40.C0" },
                { new Key(0x3767, BIOS_CATEGORY.OC), "94.04.3A.40.C1" },
                { new Key(0x4755, BIOS_CATEGORY.Normal), "94.04.46.40.60" },
                { new Key(0x4753, BIOS_CATEGORY.Normal), "94.04.46.40.61" },
                { new Key(0x4751, BIOS_CATEGORY.Normal), "94.04.46.40.61" },
                { new Key(0x4765, BIOS_CATEGORY.Normal), "94.04.46.40.96" },
                { new Key(0x4765, BIOS_CATEGORY.OC), "94.04.46.40.95" },
                { new Key(0x4767, BIOS_CATEGORY.Normal), "94.04.46.40.7F" },
                { new Key(0x4767, BIOS_CATEGORY.OC), "94.04.46.40.80" },
                { new Key(0x3667, BIOS_CATEGORY.Normal), "94.04.38.80.6D" },
                { new Key(0x3665, BIOS_CATEGORY.Normal), "94.04.38.80.6E" },
                { new Key(0x3663, BIOS_CATEGORY.Normal), "94.04.38.80.6B" },
                { new Key(0x3661, BIOS_CATEGORY.Normal), "94.04.38.80.6C" },
                { new Key(0x4667, BIOS_CATEGORY.Normal), "94.04.46.40.6B" },
                { new Key(0x4665, BIOS_CATEGORY.Normal), "94.04.46.40.6C" },
                { new Key(0x4663, BIOS_CATEGORY.Normal), "94.04.46.40.7C" },
                { new Key(0x4661, BIOS_CATEGORY.Normal), "94.04.46.40.7D" },
                { new Key(0x3657, BIOS_CATEGORY.Normal), "94.06.14.C0.5B" },
                { new Key(0x3655, BIOS_CATEGORY.Normal), "94.06.14.C0.5A" },
                { new Key(0x3656, BIOS_CATEGORY.Normal), "94.06.25.00.63" },
                { new Key(0x3652, BIOS_CATEGORY.Normal), "94.06.25.00.64" },
            };

            // Many SSIDs appear several times with different versions that map to the same
            // category, so several installed versions can resolve to one category. Some pairs map
            // to the beta categories.
            _ssidVersionCategorys = new Dictionary<SSIDVersion, BIOS_CATEGORY>
            {
                { new SSIDVersion(0x3998, "94.02.42.00.0B"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3998, "94.02.42.00.10"), BIOS_CATEGORY.OC },
                { new SSIDVersion(0x3998, "94.02.42.00.0F"), BIOS_CATEGORY.LN2 },

                { new SSIDVersion(0x3999, "94.02.42.00.0B"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3999, "94.02.42.00.10"), BIOS_CATEGORY.OC },
                { new SSIDVersion(0x3999, "94.02.42.00.0F"), BIOS_CATEGORY.LN2 },

                { new SSIDVersion(0x3979, "94.02.26.48.78"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3979, "94.02.42.80.36"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3979, "94.02.42.80.C1"), BIOS_CATEGORY.Normal },

                { new SSIDVersion(0x3978, "94.02.26.88.7B"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3978, "94.02.42.80.37"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3978, "94.02.42.80.C2"), BIOS_CATEGORY.Normal },

                { new SSIDVersion(0x3975, "94.02.26.40.B2"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3975, "94.02.26.48.78"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3975, "94.02.42.80.36"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3975, "94.02.42.80.C1"), BIOS_CATEGORY.Normal },

                { new SSIDVersion(0x3973, "94.02.26.00.2F"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3973, "94.02.26.40.64"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3973, "94.02.26.48.77"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3973, "94.02.42.80.35"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3973, "94.02.42.80.C1"), BIOS_CATEGORY.Normal },

                { new SSIDVersion(0x3971, "94.02.26.00.2F"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3971, "94.02.26.40.64"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3971, "94.02.26.48.77"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3971, "94.02.42.80.35"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3971, "94.02.42.80.9C"), BIOS_CATEGORY.Normal },

                { new SSIDVersion(0x3985, "94.02.26.80.EB"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3985, "94.02.26.48.3D"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3985, "94.02.26.80.EC"), BIOS_CATEGORY.OC },
                { new SSIDVersion(0x3985, "94.02.26.48.3E"), BIOS_CATEGORY.OC },

                { new SSIDVersion(0x3987, "94.02.26.80.C9"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3987, "94.02.26.48.15"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3987, "94.02.26.80.D0"), BIOS_CATEGORY.OC },
                { new SSIDVersion(0x3987, "94.02.26.48.16"), BIOS_CATEGORY.OC },

                { new SSIDVersion(0x3988, "94.02.42.00.08"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3988, "94.02.42.00.43"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3988, "94.02.42.00.09"), BIOS_CATEGORY.OC },
                { new SSIDVersion(0x3988, "94.02.42.00.44"), BIOS_CATEGORY.OC },

                { new SSIDVersion(0x3989, "94.02.26.48.15"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3989, "94.02.26.48.16"), BIOS_CATEGORY.OC },
                { new SSIDVersion(0x3989, "94.02.26.48.F8"), BIOS_CATEGORY.OC },

                { new SSIDVersion(0x3981, "94.02.42.80.4D"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3981, "94.02.42.80.4C"), BIOS_CATEGORY.OC },

                { new SSIDVersion(0x3982, "94.02.42.80.14"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3982, "94.02.42.80.15"), BIOS_CATEGORY.OC },

                { new SSIDVersion(0x3983, "94.02.42.80.58"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3983, "94.02.42.80.59"), BIOS_CATEGORY.OC },

                { new SSIDVersion(0x3986, "94.02.42.80.14"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3986, "94.02.42.80.15"), BIOS_CATEGORY.OC },

                { new SSIDVersion(0x3985, "94.02.26.88.13"), BIOS_CATEGORY.Normal_beta },
                { new SSIDVersion(0x3985, "94.02.26.88.14"), BIOS_CATEGORY.OC_beta },
                { new SSIDVersion(0x3987, "94.02.26.48.F7"), BIOS_CATEGORY.Normal_beta },
                { new SSIDVersion(0x3987, "94.02.26.48.F8"), BIOS_CATEGORY.OC_beta },
                { new SSIDVersion(0x3988, "94.02.42.80.04"), BIOS_CATEGORY.Normal_beta },
                { new SSIDVersion(0x3988, "94.02.42.80.03"), BIOS_CATEGORY.OC_beta },

                { new SSIDVersion(0x3965, "94.02.71.00.C6"), BIOS_CATEGORY.OC },
                { new SSIDVersion(0x3967, "94.02.71.00.B0"), BIOS_CATEGORY.OC },
                { new SSIDVersion(0x3968, "94.02.71.00.C8"), BIOS_CATEGORY.OC },
                { new SSIDVersion(0x3969, "94.02.71.00.B0"), BIOS_CATEGORY.OC },

                { new SSIDVersion(0x3889, "94.02.26.48.76"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3889, "94.02.42.80.39"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3889, "94.02.42.80.C4"), BIOS_CATEGORY.Normal },

                { new SSIDVersion(0x3888, "94.02.26.88.92"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3888, "94.02.42.80.3A"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3888, "94.02.42.80.C3"), BIOS_CATEGORY.Normal },

                { new SSIDVersion(0x3885, "94.02.26.40.CC"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3885, "94.02.26.48.76"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3885, "94.02.42.80.39"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3885, "94.02.42.80.C4"), BIOS_CATEGORY.Normal },

                { new SSIDVersion(0x3883, "94.02.26.00.30"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3883, "94.02.26.40.BE"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3883, "94.02.26.48.75"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3883, "94.02.42.80.38"), BIOS_CATEGORY.Normal },

                { new SSIDVersion(0x3881, "94.02.26.00.30"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3881, "94.02.26.40.BE"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3881, "94.02.26.48.75"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3881, "94.02.42.80.38"), BIOS_CATEGORY.Normal },

                { new SSIDVersion(0x3895, "94.02.26.80.99"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3895, "94.02.26.48.69"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3895, "94.02.26.80.A4"), BIOS_CATEGORY.OC },
                { new SSIDVersion(0x3895, "94.02.26.48.AD"), BIOS_CATEGORY.OC },

                { new SSIDVersion(0x3897, "94.02.26.80.70"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3897, "94.02.26.48.68"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3897, "94.02.26.80.9C"), BIOS_CATEGORY.OC },
                { new SSIDVersion(0x3897, "94.02.26.48.AE"), BIOS_CATEGORY.OC },

                { new SSIDVersion(0x3898, "94.02.26.88.C4"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3898, "94.02.42.00.47"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3898, "94.02.26.88.C5"), BIOS_CATEGORY.OC },
                { new SSIDVersion(0x3898, "94.02.42.00.46"), BIOS_CATEGORY.OC },

                { new SSIDVersion(0x3899, "94.02.26.48.68"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3899, "94.02.26.48.AE"), BIOS_CATEGORY.OC },
                { new SSIDVersion(0x3899, "94.02.26.48.88"), BIOS_CATEGORY.OC },

                { new SSIDVersion(0x3895, "94.02.26.48.EE"), BIOS_CATEGORY.Normal_beta },
                { new SSIDVersion(0x3895, "94.02.26.48.EF"), BIOS_CATEGORY.OC_beta },
                { new SSIDVersion(0x3897, "94.02.26.48.87"), BIOS_CATEGORY.Normal_beta },
                { new SSIDVersion(0x3897, "94.02.26.48.88"), BIOS_CATEGORY.OC_beta },
                { new SSIDVersion(0x3898, "94.02.42.40.F6"), BIOS_CATEGORY.Normal_beta },
                { new SSIDVersion(0x3898, "94.02.42.40.F7"), BIOS_CATEGORY.OC_beta },

                { new SSIDVersion(0x4895, "94.02.71.40.B6"), BIOS_CATEGORY.OC },
                { new SSIDVersion(0x4897, "94.02.71.40.A9"), BIOS_CATEGORY.OC },
                { new SSIDVersion(0x4898, "94.02.71.40.DB"), BIOS_CATEGORY.OC },
                { new SSIDVersion(0x4899, "94.02.71.40.CC"), BIOS_CATEGORY.OC },

                { new SSIDVersion(0x3785, "94.04.5A.00.FA"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3783, "94.04.5A.00.F9"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3781, "94.04.5A.00.F9"), BIOS_CATEGORY.Normal },

                { new SSIDVersion(0x3795, "94.04.5A.40.01"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3795, "94.04.5A.40.02"), BIOS_CATEGORY.OC },

                { new SSIDVersion(0x3797, "94.04.5A.00.F0"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3797, "94.04.5A.00.F2"), BIOS_CATEGORY.OC },

                { new SSIDVersion(0x3755, "94.04.25.40.DE"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3755, "94.04.25.80.6A"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3755, "94.04.3A.40.5E"), BIOS_CATEGORY.Normal },

                { new SSIDVersion(0x3753, "94.04.25.40.6C"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3753, "94.04.25.80.60"), BIOS_CATEGORY.Normal },

                { new SSIDVersion(0x3751, "94.04.25.00.DB"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3751, "94.04.25.40.6C"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3751, "94.04.25.80.60"), BIOS_CATEGORY.Normal },

                { new SSIDVersion(0x3765, "94.04.25.80.89"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3765, "94.04.25.80.8A"), BIOS_CATEGORY.OC },

                { new SSIDVersion(0x3767, "94.04.25.80.6B"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3767, "94.04.25.80.6E"), BIOS_CATEGORY.OC },

                { new SSIDVersion(0x4765, "94.04.46.40.95"), BIOS_CATEGORY.OC },
                { new SSIDVersion(0x4767, "94.04.46.40.80"), BIOS_CATEGORY.OC },

                { new SSIDVersion(0x3667, "94.04.27.80.7B"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3667, "94.04.38.40.17"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3667, "94.04.38.80.29"), BIOS_CATEGORY.Normal },

                { new SSIDVersion(0x3665, "94.04.27.80.89"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3665, "94.04.38.40.16"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3665, "94.04.38.80.2A"), BIOS_CATEGORY.Normal },

                { new SSIDVersion(0x3663, "94.04.27.80.F9"), BIOS_CATEGORY.Normal },
                { new SSIDVersion(0x3663, "94.04.38.00.DC"), BIOS_CATEGORY.Normal },

                { new SSIDVersion(0x3661, "94.04.38.00.D2"), BIOS_CATEGORY.Normal },
            };

            // Index 0 is the only value ever passed to NvApi here, so only that one GPU is
            // examined.
            uint displayId = 0;
            uint subSystemId = 0;
            uint revisionId = 0;
            uint extDeviceId = 0;
            // Filled by getPCIIdentifiers along with the other out values but not read afterwards.
            uint mask = 0;
            if (_nvapi != null)
            {
                // Removes every "NVIDIA" substring and trims the surrounding spaces, so the model
                // name keeps only the text after the brand prefix.
                ModelName = _nvapi.get_GpuGetFullName(displayId).Replace("NVIDIA", "").Trim();

                string version = "";
                // If this call fails, BIOSVersion stays null. The later string.Compare then treats
                // null as less than any table version, so CheckBIOSSupport returns false.
                if (_nvapi.getGpuVbiosVersionString(displayId, ref version))
                {
                    // Uppercased so its hex letters match the uppercase strings in both tables,
                    // which matters for the case-sensitive ordering in CheckBIOSSupport.
                    BIOSVersion = version.ToUpper();
                }

                // Every check below needs the SVID and SSID. If this call fails, all of them keep
                // their defaults, including a null Categorys.
                if (_nvapi.getPCIIdentifiers(displayId, ref mask, ref subSystemId, ref revisionId, ref extDeviceId))
                {
                    // For example, subsystem ID 0x39983842 splits into SVID 0x3842 here and SSID
                    // 0x3998 on the next line.
                    SVID = (ushort)(subSystemId & 0xffff);
                    SSID = (ushort)(subSystemId >> 16);
                    IsJALNOVEX = CheckJALNOVEX(SVID);
                    IsModelSupport = CheckModelSupport(SSID);
                    // CheckCSM must run before IsReady is computed because IsReady reads IsCSM.
                    IsCSM = CheckCSM();
                    // Uses a non-short-circuit &. Both operands are evaluated regardless, and the
                    // card is ready only when the version check passes and the CSM check returned
                    // false.
                    IsReady = CheckBIOSSupport(SSID, BIOSVersion) & !IsCSM;
                    // BIOSVersion may be null here if the version query failed, and that null
                    // reaches the SSIDVersion key.
                    Category = CheckCategory(SSID, BIOSVersion);
                    Categorys = GetCategory(SSID);
                }
            }
        }

        /// <summary>
        /// Compares only the vendor half of the subsystem ID, so any SSID passes as long as the
        /// vendor value matches.
        /// </summary>
        public bool CheckJALNOVEX(ushort vendorId)
        {
            // The vendor ID for JALNOVEX is 0x3842
            return vendorId == 0x3842;
        }

        /// <summary>
        /// Linear scan over all keys that stops at the first match on SSID alone. For example,
        /// 0x3998 matches through its Normal, OC or LN2 key, while an SSID missing from the table
        /// returns false.
        /// </summary>
        public bool CheckModelSupport(ushort ssid)
        {
            bool success = false;
            foreach (var key in _ssidBIOSVersions.Keys)
            {
                if (key.SSID == ssid)
                {
                    success = true;
                    break;
                }
            }

            return success;
        }


        /// <summary>
        /// Exact lookup of the pair. 0x3979 with OC returns false even though 0x3979 with Normal
        /// exists.
        /// </summary>
        public bool CheckModelSupport(ushort ssid, BIOS_CATEGORY category)
        {
            var key = new Key(ssid, category);
            return _ssidBIOSVersions.ContainsKey(key);
        }

        /// <summary>
        /// Returns true only when two reads through Hardware.R0.A1, with a Hardware.R0.A2 call and
        /// a 10 ms pause between them, both return 0xAA55. Any exception from these calls is
        /// swallowed and yields false.
        /// </summary>
        private bool CheckCSM()
        {
            bool result = false;
            byte value = 0x00;
            try
            {
                // If the first read does not return 0xAA55, the method returns false without
                // calling A2 or waiting.
                if (Hardware.R0.A1(_vbiosAddress, out value, 1, 2) == 0xAA55)
                {
                    byte[] buffer = new byte[2];
                    // The two-byte buffer starts as zeros, and its first element is passed by
                    // reference.
                    Hardware.R0.A2(_vbiosAddress, ref buffer[0], 1, 2);
                    // The pause separates the A2 call from the second read that decides the
                    // result.
                    System.Threading.Thread.Sleep(10);
                    // The value from this second read alone decides the result; the out byte is
                    // not inspected.
                    if (Hardware.R0.A1(_vbiosAddress, out value, 1, 2) == 0xAA55)
                    {
                        result = true;
                    }
                }
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Looks up the exact SSID and version pair. For example, 0x3998 with "94.02.42.00.10"
        /// gives OC, while an unlisted pair gives Normal.
        /// </summary>
        public BIOS_CATEGORY CheckCategory(ushort ssid, string version)
        {
            var key = new SSIDVersion(ssid, version);
            // Key equality ignores case under the current culture, so a lowercase version string
            // would also match a listed entry.
            if (!_ssidVersionCategorys.TryGetValue(key, out BIOS_CATEGORY result))
            {
                result = BIOS_CATEGORY.Normal;
            }
            return result;
        }

        /// <summary>
        /// Collects the category of every _ssidBIOSVersions key whose SSID matches, in the
        /// dictionary's enumeration order. 0x3998 yields Normal, OC and LN2, 0x3979 yields only
        /// Normal, and an unknown SSID yields an empty list.
        /// </summary>
        public List<BIOS_CATEGORY> GetCategory(ushort ssid)
        {
            var result = new List<BIOS_CATEGORY>();
            foreach (var key in _ssidBIOSVersions.Keys)
            {
                if (key.SSID == ssid)
                {
                    result.Add(key.Category);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true when the given version sorts at or above the minimum of any category listed
        /// for the SSID, not just the card's own category. An SSID with no entries returns false.
        /// </summary>
        public bool CheckBIOSSupport(ushort ssid, string version)
        {
            bool success = false;
            foreach (var key in _ssidBIOSVersions.Keys)
            {
                if (key.SSID == ssid)
                {
                    // Reads the minimum version stored for this key.
                    string biosVersion = _ssidBIOSVersions[key];
                    // Uses a culture-sensitive ordinal-free string ordering, not numeric parsing.
                    // For 0x3998, "94.02.42.00.0B" against "94.02.42.C0.17" first differs at '0'
                    // versus 'C', and a digit sorts before a letter, so it fails. "94.02.42.C0.0C"
                    // passes through the LN2 entry even though it is below the Normal and OC
                    // minimums.
                    if (string.Compare(version, biosVersion) >= 0)
                    {
                        success = true;
                        break;
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Dictionary key for _ssidBIOSVersions that pairs an SSID with a category. Its Equals
        /// compares both fields exactly.
        /// </summary>
        struct Key : IEquatable<Key>
        {
            public ushort SSID { get; set; }
            public BIOS_CATEGORY Category { get; set; }

            public Key(ushort ssid, BIOS_CATEGORY category)
            {
                SSID = ssid;
                Category = category;
            }

            /// <summary>
            /// Used by the dictionary's default comparer because the struct implements
            /// IEquatable&lt;Key&gt;.
            /// </summary>
            public bool Equals(Key other)
            {
                return SSID == other.SSID && Category == other.Category;
            }
        }

        /// <summary>
        /// Dictionary key for _ssidVersionCategorys that pairs an SSID with a version string.
        /// </summary>
        struct SSIDVersion : IEquatable<SSIDVersion>
        {
            public ushort SSID { get; set; }
            public string Version { get; set; }

            public SSIDVersion(ushort ssid, string version)
            {
                SSID = ssid;
                Version = version;
            }

            public bool Equals(SSIDVersion other)
            {
                // Calls Equals on this instance's Version. The SSID must match exactly, while the
                // version is compared case-insensitively under the current culture.
                return SSID == other.SSID && Version.Equals(other.Version, StringComparison.CurrentCultureIgnoreCase);
            }
        }
    }
}
