// Stand-in for the point-of-sale host program that loads the plug-in, and for its licence server;
// neither can be had here. It does the host's part up to the licence check: the licence server's
// stand-in grants no module, so the plug-in is never created here.
using System;
using System.Reflection;
using Plugin;
using Resto.Front.Api.Attributes;

var moduleId = typeof(EntryPoint).GetCustomAttribute<PluginLicenseModuleIdAttribute>().ModuleId;
if (!LicenseServer.IsGranted(moduleId))
{
    Console.WriteLine($"Licence module {moduleId} is not granted: the plug-in is not loaded.");
    return 1;
}
// Loading the plug-in after a granted licence is the host's own work, beyond this stand-in.
return 0;

/// <summary>
/// Stand-in for the host's licence server: it always refuses.
/// </summary>
static class LicenseServer
{
    public static bool IsGranted(int moduleId) => false;
}
