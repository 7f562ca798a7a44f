// Does the host program's part: a settings window with the plug-in's page and a "Zapisz" button.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GoshopClient.Config;

namespace Example
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            var page = new ConnectionSettings { Dock = DockStyle.Fill };
            var save = new Button { Text = "Zapisz", Dock = DockStyle.Bottom };
            var form = new Form { Text = "Ustawienia", ClientSize = new Size(640, 200) };
            // WinForms docks controls starting from the end of the collection, so adding the page
            // first lets the button take the bottom edge and the page fill the rest.
            form.Controls.Add(page);
            form.Controls.Add(save);
            save.Click += (s, e) =>
            {
                // ToList evaluates the sequence once for both the count and the message.
                var missing = page.CheckRequiredFields().ToList();
                if (missing.Count > 0)
                {
                    // Each missing field goes on its own line, and returning here means no
                    // connection is attempted.
                    MessageBox.Show(form, string.Join("\n", missing), "Brakujące pola");
                    return;
                }
                var context = page.GetBrokerContext();
                try
                {
                    // The using block disposes the client even when Test throws.
                    using (var client = new GoshopClient.GoshopClient(context))
                    {
                        client.Test();
                    }
                    // This line is reached only when Test returned without throwing; any failure,
                    // including a fault's text, is printed by the catch instead.
                    Console.WriteLine(context.service_url + " OK");
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            };
            Application.Run(form);
        }
    }
}
