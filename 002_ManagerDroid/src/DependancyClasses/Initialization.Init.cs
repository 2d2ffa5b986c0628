/*
 * IInitialization.Init: runs the start's initialization again (after sign-out).
 */

namespace Manager.Droid.DependancyClasses
{
    public partial class Initialization
    {
        public void Init()
        {
            MainActivity.RunInitialization();
        }
    }
}
