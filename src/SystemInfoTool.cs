/*
 * Returns the application version whatever name is asked for.
 */
using UnityEngine;

public class SystemInfoTool
{
    public enum SystemInfoNames
    {
        version,
    }

    public static string GetSysInfo(SystemInfoNames info_name)
    {
        return Application.version;
    }
}
