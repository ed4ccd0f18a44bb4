using System.Threading.Tasks;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the web services on a free loopback port and new App() on the stand-in phone, as ./start does.
public abstract class PhoneTest : IAsyncLifetime
{
    protected CentreWebServices WebServices;
    protected Phone Phone;

    public async Task InitializeAsync()
    {
        // Port 0 lets the system pick a free port. Address gives the one actually bound.
        WebServices = await CentreWebServices.StartAsync("http://127.0.0.1:0");
        Phone = new Phone(WebServices.Address);
        Phone.Screen();
    }

    public Task DisposeAsync() => WebServices.StopAsync();

    // Runs the commands and returns the screen after the last one.
    protected string Do(params string[] commands)
    {
        string screen = null;
        // With no commands the result is null.
        foreach (var command in commands) screen = Phone.Do(command);
        return screen;
    }

    // Runs the commands while the web services lack the table, so its routes answer 500, and returns the screen.
    protected string Failing(string table, params string[] commands)
    {
        var rows = WebServices.Data[table];
        // Without the table its routes answer 500 until the rows are put back.
        WebServices.Data.Remove(table);
        var screen = Do(commands);
        WebServices.Data[table] = rows;
        return screen;
    }
}
