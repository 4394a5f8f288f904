/*
 * Run registers a "NewPay" processor through this namespace's PluginContext, which needs
 * Initialize called first, and pushes the registration onto the caller's stack for later disposal;
 * Stop only logs.
 */
using System;
using System.Collections.Generic;
using Resto.Front.Api;
using Serilog;

namespace Plugin.NewPay
{
    public sealed class Main : IPaymentProcessor
    {
        public string PaymentSystemKey => "NewPay";

        public static void Run(Stack<IDisposable> subscriptions)
        {
            subscriptions.Push(PluginContext.Operations.RegisterPaymentSystem(new Main()));
            Log.Information("Payment module started");
        }

        public static void Stop()
        {
            Log.Information("Payment module stopped");
        }
    }
}
