// Stand-in for the NativeShare plugin (the device's share sheet): Share prints what is shared.
using System;
using System.Collections.Generic;

public class NativeShare
{
    private string _subject, _title, _text;
    private readonly List<string> _files = new List<string>();

    public NativeShare SetSubject(string subject) { _subject = subject; return this; }
    public NativeShare SetTitle(string title) { _title = title; return this; }
    public NativeShare SetText(string text) { _text = text; return this; }
    public NativeShare AddFile(string filePath) { _files.Add(filePath); return this; }

    public void Share() =>
        Console.WriteLine($"Share: subject=\"{_subject}\" title=\"{_title}\" text=\"{_text}\" files=[{string.Join(", ", _files)}]");
}
