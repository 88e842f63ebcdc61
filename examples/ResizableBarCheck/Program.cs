// Example: checks a simulated GPU for Resizable BAR.
// Usage: ResizableBarCheck [full name] [VBIOS version] [subsystem ID in hex] [--csm]
using System;
using System.Globalization;
using System.Linq;
using Library.Hardware;
using Library.Model.ResizableBar;
using ManagedNvApi;

var csm = args.Contains("--csm");
var values = args.Where(a => a != "--csm").ToArray();

var nvapi = new NvApi();
if (values.Length > 0) nvapi.FullName = values[0];
if (values.Length > 1) nvapi.VbiosVersion = values[1];
if (values.Length > 2)
{
    nvapi.SubSystemId = uint.Parse(values[2].Replace("0x", "").Replace("0X", ""), NumberStyles.HexNumber);
}
if (csm)
{
    // A shadowed legacy option ROM: the VBIOS signature at 0xC0000, write-protected.
    R0.Load(0xC0000, new byte[] { 0x55, 0xAA }, true);
}

var card = new GraphicCard(nvapi);
Console.WriteLine($"ModelName: {card.ModelName}");
Console.WriteLine($"BIOSVersion: {card.BIOSVersion}");
Console.WriteLine($"SVID: 0x{card.SVID:X4}");
Console.WriteLine($"SSID: 0x{card.SSID:X4}");
Console.WriteLine($"IsJALNOVEX: {card.IsJALNOVEX}");
Console.WriteLine($"IsModelSupport: {card.IsModelSupport}");
Console.WriteLine($"Category: {card.Category}");
Console.WriteLine($"Categorys: {(card.Categorys == null ? "(none)" : string.Join(", ", card.Categorys))}");
Console.WriteLine($"IsCSM: {card.IsCSM}");
Console.WriteLine($"IsReady: {card.IsReady}");
