// Stand-in for the suite's protection module SavMon.exe, which is not part of this source.
// It only appends the arguments it was started with, as one line, to SavMon.log in its working folder.
using System;
using System.IO;

namespace SavMon
{
    class Program
    {
        static void Main(string[] args)
        {
            File.AppendAllText("SavMon.log", string.Join(" ", args) + Environment.NewLine);
        }
    }
}
