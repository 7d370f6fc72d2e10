// Stand-in for the Plugin.Permissions package, which no registry serves here: the phone's
// permission prompt. A request grants each permission except those named in the environment
// variable REFUSED_PERMISSIONS (comma-separated, e.g. "Camera,Storage"), read at each request; a
// grant is remembered, and counts until the permission is named there (revoked in the phone's
// settings).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Camera,
        Storage
    }

    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Granted
    }
}

namespace Plugin.Permissions
{
    public class CrossPermissions
    {
        static readonly CrossPermissions _current = new CrossPermissions();
        readonly HashSet<Permission> _granted = new HashSet<Permission>();

        public static CrossPermissions Current { get { return _current; } }

        static bool IsRefused(Permission permission)
        {
            return (Environment.GetEnvironmentVariable("REFUSED_PERMISSIONS") ?? string.Empty)
                .Split(',').Any(name => name.Trim().Equals(permission.ToString(), StringComparison.OrdinalIgnoreCase));
        }

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            lock (_granted)
            {
                if (!_granted.Contains(permission))
                    return Task.FromResult(PermissionStatus.Unknown);
                return Task.FromResult(IsRefused(permission) ? PermissionStatus.Denied : PermissionStatus.Granted);
            }
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var results = new Dictionary<Permission, PermissionStatus>();
            lock (_granted)
            {
                foreach (var permission in permissions)
                {
                    if (IsRefused(permission))
                    {
                        _granted.Remove(permission);
                        results[permission] = PermissionStatus.Denied;
                    }
                    else
                    {
                        _granted.Add(permission);
                        results[permission] = PermissionStatus.Granted;
                    }
                }
            }
            return Task.FromResult(results);
        }
    }
}
