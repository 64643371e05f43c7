// The host's part, as Android's MainApplication (Shiny) and MainActivity (Forms, LoadApplication) do it.
using System;
using System.Runtime.InteropServices;
using FormsPlatform;
using Shiny;
using TeltaLor;

Platform.Init();
Platform.PageShown += page => Console.WriteLine($"Page: {page.Title} ({page.GetType().FullName})");

ShinyHost.Init(new TeltaLorShinyStartup());
Platform.Start(() => new App());

void Stop(PosixSignalContext context)
{
    context.Cancel = true;
    Platform.Stop();
}

using var interrupt = PosixSignalRegistration.Create(PosixSignal.SIGINT, Stop);
using var terminate = PosixSignalRegistration.Create(PosixSignal.SIGTERM, Stop);
Platform.Join();
