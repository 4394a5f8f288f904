/*
 * Caches the host's operation service at Initialize; before that, Operations is null.
 */
using Resto.Front.Api;

namespace Plugin.NewPay
{
    public static class PluginContext
    {
        public static IOperationService Operations { get; private set; }

        public static void Initialize()
        {
            Operations = Resto.Front.Api.PluginContext.Operations;
        }
    }
}
