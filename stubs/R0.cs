// Stand-in for the ring-0 physical-memory driver (a device, not rebuilt here). Physical memory is
// a simulated byte store that reads 0 where nothing was put; bytes can be loaded at an address and
// marked write-protected, as a shadowed legacy option ROM is, and writes to them are dropped.
using System.Collections.Generic;

namespace Library.Hardware
{
    public static class R0
    {
        private static readonly Dictionary<ulong, byte> _memory = new Dictionary<ulong, byte>();
        private static readonly HashSet<ulong> _protected = new HashSet<ulong>();

        /// <summary>Puts bytes at an address, write-protected or not.</summary>
        public static void Load(ulong address, byte[] bytes, bool writeProtected)
        {
            for (int i = 0; i < bytes.Length; i++)
            {
                _memory[address + (ulong)i] = bytes[i];
                if (writeProtected)
                {
                    _protected.Add(address + (ulong)i);
                }
                else
                {
                    _protected.Remove(address + (ulong)i);
                }
            }
        }

        /// <summary>
        /// Reads count * size bytes at address and returns them as a little-endian number; value
        /// receives the first byte.
        /// </summary>
        public static ulong A1(ulong address, out byte value, uint size, uint count)
        {
            ulong result = 0;
            uint length = size * count;
            for (uint i = 0; i < length; i++)
            {
                result |= (ulong)Read(address + i) << (int)(8 * i);
            }
            value = Read(address);
            return result;
        }

        /// <summary>Writes count * size bytes starting at buffer to address.</summary>
        public static unsafe void A2(ulong address, ref byte buffer, uint size, uint count)
        {
            fixed (byte* source = &buffer)
            {
                for (uint i = 0; i < size * count; i++)
                {
                    if (!_protected.Contains(address + i))
                    {
                        _memory[address + i] = source[i];
                    }
                }
            }
        }

        private static byte Read(ulong address)
        {
            _memory.TryGetValue(address, out byte value);
            return value;
        }
    }
}
