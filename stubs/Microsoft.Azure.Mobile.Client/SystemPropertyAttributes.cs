// Stand-in for the Microsoft.Azure.Mobile.Client package, which no registry serves here: the
// attributes that mark a table row's system columns, which the mobile service fills.
using System;

namespace Microsoft.WindowsAzure.MobileServices
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class VersionAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class CreatedAtAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class UpdatedAtAttribute : Attribute
    {
    }
}
