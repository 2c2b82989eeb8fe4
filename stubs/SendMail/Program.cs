// Stand-in for SendMail.exe, the mail program: reads the request file (recipients; subject; body;
// attachments, each closed by the divider line) and writes the message with its attachments into
// a folder of its own in the outbox folder beside it.
using System;
using System.IO;

namespace Fennotra.Stubs
{
    public static class SendMail
    {
        private const string Divider = "_______  (d  i  v  i  d  e  r)  ______";

        public static void Main(string[] args)
        {
            string[] sections = File.ReadAllText(args[0])
                .Split(new[] { Environment.NewLine + Divider + Environment.NewLine }, StringSplitOptions.None);
            string[] recipients = sections[0].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            string[] attachments = sections[3].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

            string message = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "outbox", Guid.NewGuid().ToString());
            Directory.CreateDirectory(message);
            File.WriteAllText(Path.Combine(message, "message.txt"),
                $"To: {string.Join("; ", recipients)}{Environment.NewLine}Subject: {sections[1]}{Environment.NewLine}{Environment.NewLine}{sections[2]}");
            foreach (string attachment in attachments)
            {
                File.Copy(attachment, Path.Combine(message, Path.GetFileName(attachment)));
            }
        }
    }
}
