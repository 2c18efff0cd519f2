using System;
using System.IO;

/// <summary>
/// Tells whether another copy of the program is already running. The first copy opens the mutex
/// file and keeps it locked for as long as it runs; a second copy cannot lock it.
/// </summary>
public class CheckIfSecondInstance
{
    private string MutexFilename;               // File Name
    private FileStream fsMutex;                 // Held open and locked for the life of the process

    public CheckIfSecondInstance(string Filename)
    {
        MutexFilename = Filename;
        fsMutex = null;
    }
    public bool IsAlreadyRunning()
    {
        try
        {
            fsMutex = new FileStream(MutexFilename, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
            fsMutex.Lock(0, 1);
            return false;
        }
        catch (IOException)
        {
            if (fsMutex != null) fsMutex.Close();
            fsMutex = null;
            return true;
        }
    }
}
