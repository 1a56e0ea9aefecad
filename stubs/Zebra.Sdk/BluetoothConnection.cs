// Stand-in for Zebra's Link-OS SDK (Zebra.Sdk.Comm). The printer is a device: a printer counts as
// there when the folder named by ZEBRA_DRUCKER_ORDNER holds a folder named after its MAC address;
// what is written to it is appended to etiketten.txt there.
namespace Zebra.Sdk.Comm;

public class ConnectionException : Exception
{
    public ConnectionException(string message) : base(message) { }
}

public class BluetoothConnection
{
    readonly string macAddress;
    string? druckerOrdner;

    public BluetoothConnection(string macAddress) => this.macAddress = macAddress;

    public bool Connected => druckerOrdner != null;

    public void Open()
    {
        var ordner = Path.Combine(Environment.GetEnvironmentVariable("ZEBRA_DRUCKER_ORDNER") ?? "", macAddress);
        if (!Directory.Exists(ordner))
            throw new ConnectionException($"Kein Drucker unter {macAddress}");
        druckerOrdner = ordner;
    }

    public void Write(byte[] data)
    {
        if (druckerOrdner == null)
            throw new ConnectionException("Nicht verbunden");
        using var datei = new FileStream(Path.Combine(druckerOrdner, "etiketten.txt"), FileMode.Append);
        datei.Write(data);
    }

    public void Close() => druckerOrdner = null;
}
