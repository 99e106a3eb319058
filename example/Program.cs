// The host's part, no more: starts the app's launcher activity as Android's launcher would (through the host
// stand-in), waits a moment for the first screen and prints what it shows: the page's title and its visible labels,
// entries and buttons. Then it stops the app.
using System;
using System.Reflection;
using System.Threading;
using Android.App;
using Xamarin.Forms;

ActivityHost.StartLauncher(Assembly.Load("DraroRen.Droid"));
ActivityHost.WaitUntil(() => ActivityHost.CurrentPage != null, TimeSpan.FromSeconds(30));
// What the page does as it appears (a check with the server, an alert) has this moment to show.
Thread.Sleep(TimeSpan.FromSeconds(2));
ActivityHost.Run(() =>
{
    var page = ActivityHost.CurrentPage;
    Console.WriteLine("SCREEN: " + page.Title + " (" + page.GetType().Name + ")");
    Print(page);
});
ActivityHost.Stop();

static void Print(Element element)
{
    if (element is VisualElement visual && !visual.IsVisible)
    {
        return;
    }
    switch (element)
    {
        case Label label:
            Console.WriteLine("  Label: " + (label.Text ?? label.FormattedText?.ToString()));
            break;
        case Entry entry:
            Console.WriteLine("  Entry: " + (string.IsNullOrEmpty(entry.Text) ? "[" + entry.Placeholder + "]"
                : entry.IsPassword ? new string('*', entry.Text.Length) : entry.Text));
            break;
        case Button button:
            Console.WriteLine("  Button: " + button.Text);
            break;
    }
    foreach (var child in ((IElementController)element).LogicalChildren)
    {
        Print(child);
    }
}
