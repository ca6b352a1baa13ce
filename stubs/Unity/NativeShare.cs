// Stand-in for the NativeShare plug-in: the phone's share sheet is not rebuilt, so Share prints what it would share.
using System;

public class NativeShare
{
    string title, file;

    public NativeShare SetTitle(string title)
    {
        this.title = title;
        return this;
    }

    public NativeShare AddFile(string filePath, string mime)
    {
        file = filePath;
        return this;
    }

    public void Share() => Console.WriteLine("Share \"" + title + "\" " + file);
}
