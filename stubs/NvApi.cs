// Stand-in for the NVIDIA driver API (a device, not rebuilt here). It reports one simulated GPU
// at display index 0 whose full name, VBIOS version and subsystem ID are handed to it.
namespace ManagedNvApi
{
    public class NvApi
    {
        /// <summary>Full name of the simulated GPU; null when not given.</summary>
        public string FullName { get; set; }

        /// <summary>VBIOS version of the simulated GPU; null when not given.</summary>
        public string VbiosVersion { get; set; }

        /// <summary>PCI subsystem ID of the simulated GPU; null when not given.</summary>
        public uint? SubSystemId { get; set; }

        public string get_GpuGetFullName(uint displayId)
        {
            return displayId == 0 && FullName != null ? FullName : "";
        }

        public bool getGpuVbiosVersionString(uint displayId, ref string version)
        {
            if (displayId != 0 || VbiosVersion == null)
            {
                return false;
            }
            version = VbiosVersion;
            return true;
        }

        public bool getPCIIdentifiers(uint displayId, ref uint deviceId, ref uint subSystemId, ref uint revisionId, ref uint extDeviceId)
        {
            if (displayId != 0 || SubSystemId == null)
            {
                return false;
            }
            subSystemId = SubSystemId.Value;
            return true;
        }
    }
}
