/*
 * Looks up a status provider type by name at run time and forwards status, server level and
 * edition queries to one cached instance, falling back to null, workgroup and basic when no
 * instance can be made.
 */
using System;
using System.Web;

public abstract class SOMStatusProviderFactory
{
    private static ISOMStatusProvider _provider = null;

    protected SOMStatusProviderFactory()
    {
    }

    public static ISOMServerStatus GetSOMStatus()
    {
        ISOMStatusProvider provider = GetSomStatusProvider();
        return provider != null ? provider.GetSOMStatusPollResponse() : null;
    }

    public static ServerLevel GetSOMServerLevel()
    {
        ISOMStatusProvider provider = GetSomStatusProvider();
        return provider != null ? provider.GetSOMServerLevel() : ServerLevel.workgroup;
    }

    public static ServerEdition GetSOMServerEdition()
    {
        ISOMStatusProvider provider = GetSomStatusProvider();
        return provider != null ? provider.GetSOMServerEdition() : ServerEdition.basic;
    }

    public static void StoreServerInfoForDisconnectedSOM()
    {
        ISOMStatusProvider provider = GetSomStatusProvider();
        if (provider == null)
            return;

        string serverLogPath = provider.GetServerLogPath();
        string startUpTime = provider.GetSOMStartUpTime();
        // These keys are written only when a provider exists; without one, earlier values stay in
        // application state.
        HttpContext.Current.Application["DisconnectedSOMServerLogPath"] = serverLogPath;
        HttpContext.Current.Application["DisconnectedSOMStartTime"] = startUpTime;
    }

    private static ISOMStatusProvider GetSomStatusProvider()
    {
        if (_provider == null)
        {
            // Type.GetType with a bare name searches only the calling assembly and mscorlib; a
            // failed lookup leaves _provider null, so the search repeats on every call.
            Type providerType = Type.GetType("SOMStatusProvider");
            if (providerType != null)
                _provider = providerType.Assembly.CreateInstance(providerType.FullName) as ISOMStatusProvider;
        }
        return _provider;
    }
}
