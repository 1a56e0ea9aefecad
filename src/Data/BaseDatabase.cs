using SQLite;

namespace GALTEBEX.CheckInApp.Data;

/// <summary>
/// Every database class shares the one connection from the static constructor, so all tables live
/// in the same SQLite file.
/// </summary>
public abstract class BaseDatabase
{
    //Wir haben einen SingleTon mit einen verbindung. Wenn man mehrere verbindungen gleichzeitig hat läuft das alles schief
    private static readonly SQLiteAsyncConnection datenbankVerbindung;

    /// <summary>
    /// Runs once per process before first use; Create makes the file on first start.
    /// </summary>
    static BaseDatabase()
    {
        if (datenbankVerbindung == null)
        {
            datenbankVerbindung = new SQLiteAsyncConnection(Konstanten.DatabasePath, Konstanten.Flags);
        }
    }

    protected static SQLiteAsyncConnection HoleDatenbankVerbindung()
    {
        return datenbankVerbindung;
    }
}
