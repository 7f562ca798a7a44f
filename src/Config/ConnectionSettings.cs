/*
 * Settings page for the shop connection, with a service address and an API key typed into two text
 * boxes. CheckRequiredFields names each empty box. The Test button builds a broker Context from
 * the box contents, calls Test on a SOAP client built from it, and reports success or the
 * exception in a message box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Broker;
using Broker.BrokerTypes;

namespace GoshopClient.Config
{
    public class ConnectionSettings : ConfigPage
    {
        private TextBox textBoxGoshopServiceUrl;
        private Label label1;
        private Label label2;
        private TextBox textBoxGoshopApiKey;
        private Button buttonTest;
        private IContainer components = null;

        public ConnectionSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only null or empty text is flagged, so whitespace passes; an empty list means both boxes
        /// are filled.
        /// </summary>
        public override IEnumerable<string> CheckRequiredFields()
        {
            var errors = new List<string>();
            if (string.IsNullOrEmpty(textBoxGoshopServiceUrl.Text))
            {
                errors.Add("Połączenie ze sklepem > Adres sklepu");   
            }
            if (string.IsNullOrEmpty(textBoxGoshopApiKey.Text))
            {
                errors.Add("Połączenie ze sklepem > Klucz API");
            }

            return errors;
        }

        private void buttonTest_Click(object sender, EventArgs ea)
        {
            try
            {
                var brokerContext = GetBrokerContext();
                // The using block disposes the client even when Test throws, and the exception
                // still reaches the catch below.
                using (var client = new GoshopSOAPClient(brokerContext))
                {
                    client.Test();
                    Helper.MessageBox(ParentForm, "Połączenie z serwerem nawiązane pomyślnie.", "Sukces",
                        MessageBoxIcon.Asterisk,
                        MessageBoxButtons.OK);
                }
            }
            catch (Exception e)
            {
                Helper.ErrorBox(ParentForm, e);
            }
        }

        /// <summary>
        /// Text boxes must be read on the thread that owns them, so from another thread the read is
        /// marshalled with Invoke, which blocks until the delegate has set context.
        /// </summary>
        public Context GetBrokerContext()
        {
            Context context = null;
            if (ParentForm.InvokeRequired)
            {
                ParentForm.Invoke(new Action(() => { context = _GetBrokerContext(); }));
            }
            else
            {
                context = _GetBrokerContext();
            }

            return context;
        }

        private Context _GetBrokerContext()
        {
            var context = new Context(StorePlatform.GOSHOP, false);
            context.service_url = textBoxGoshopServiceUrl.Text;
            context.api_key = textBoxGoshopApiKey.Text;
            return context;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.textBoxGoshopServiceUrl = new TextBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.textBoxGoshopApiKey = new TextBox();
            this.buttonTest = new Button();
            this.SuspendLayout();
            // 
            // textBoxGoshopServiceUrl
            // 
            this.textBoxGoshopServiceUrl.Location = new Point(112, 16);
            this.textBoxGoshopServiceUrl.Name = "textBoxGoshopServiceUrl";
            this.textBoxGoshopServiceUrl.Size = new Size(399, 20);
            this.textBoxGoshopServiceUrl.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(15, 19);
            this.label1.Name = "label1";
            this.label1.Size = new Size(68, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Adres sklepu";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(15, 45);
            this.label2.Name = "label2";
            this.label2.Size = new Size(53, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Klucz API";
            // 
            // textBoxGoshopApiKey
            // 
            this.textBoxGoshopApiKey.Location = new Point(112, 42);
            this.textBoxGoshopApiKey.Name = "textBoxGoshopApiKey";
            this.textBoxGoshopApiKey.Size = new Size(399, 20);
            this.textBoxGoshopApiKey.TabIndex = 2;
            // 
            // buttonTest
            // 
            this.buttonTest.Location = new Point(436, 68);
            this.buttonTest.Name = "buttonTest";
            this.buttonTest.Size = new Size(75, 23);
            this.buttonTest.TabIndex = 4;
            this.buttonTest.Text = "Testuj";
            this.buttonTest.UseVisualStyleBackColor = true;
            this.buttonTest.Click += new EventHandler(this.buttonTest_Click);
            // 
            // ConnectionSettings
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.buttonTest);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBoxGoshopApiKey);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxGoshopServiceUrl);
            this.Name = "ConnectionSettings";
            this.Size = new Size(542, 336);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
