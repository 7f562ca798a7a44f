/*
 * Message box wrappers that take a form as owner; MessageBox falls back to the owner's title when
 * no caption is given.
 */
using System;
using System.Windows.Forms;

namespace GoshopClient.Config
{
    internal class Helper
    {
        public static DialogResult MessageBox(Form owner, string text, string caption = null, MessageBoxIcon icon = MessageBoxIcon.Asterisk,
        MessageBoxButtons buttons = MessageBoxButtons.OK)
        {
            if (caption == null)
            {
                caption = owner.Text;
            }

            return System.Windows.Forms.MessageBox.Show(owner, text, caption, buttons, icon);
        }

        public static DialogResult ErrorBox(Form owner, Exception e)
        {
            string text = e.Message;
            // The shown error text is the message followed by the stack trace on a new line.
            text += "\r\n" + e.StackTrace;

            return MessageBox(owner, text, "Błąd", MessageBoxIcon.Error, MessageBoxButtons.OK);
        }
    }
}
