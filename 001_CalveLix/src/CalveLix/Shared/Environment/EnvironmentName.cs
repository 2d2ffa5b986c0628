/*
 * Names the deployment environments, and DEV, being zero, is the default value.
 */
using System;

namespace CalveLix.Shared.Environment
{
    // An Enum decalration of our possible Environments
    public enum EnvironmentName
    {
        DEV,
        DT,
        QA,
        LIVE
    }
}
