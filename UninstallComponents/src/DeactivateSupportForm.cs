/*
 * Dialog that lets the user review and edit a license-deactivation support message before choosing
 * how to send it. The caller passes in a pre-filled subject and body, shows the dialog modally,
 * and then reads ActionRequired, MessageSubject and MessageBody; the button click handlers record
 * which action was chosen.
 */
using System;
using System.Windows.Forms;

using WelmeVio.Globalization;

namespace UninstallComponents
{
    public enum DeactivateSupportAction
    {
        None,
        SendEmail,
        MailTo
    }

    public partial class DeactivateSupportForm : Form
    {
        /// <summary>
        /// Stays None until Send or MailTo is clicked, so closing the window without a button
        /// leaves it None.
        /// </summary>
        private DeactivateSupportAction actionRequired;

        public DeactivateSupportAction ActionRequired { get { return actionRequired; } }
        public String MessageSubject { get { return subjectTextBox.Text; } }
        public String MessageBody { get { return bodyTextBox.Text; } }

        public DeactivateSupportForm()
        {
            InitializeComponent();
            LocalizedSettings.LocalizeControl(this, typeof(DeactivateSupportForm));
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the text boxes exist and are localized
        /// before the given texts are put into them.
        /// </summary>
        public DeactivateSupportForm(String subject, String body)
            : this()
        {
            subjectTextBox.Text = subject;
            bodyTextBox.Text = body;
        }

        private void Send_Click(object sender, EventArgs e)
        {
            actionRequired = DeactivateSupportAction.SendEmail;
        }

        private void MailTo_Click(object sender, EventArgs e)
        {
            actionRequired = DeactivateSupportAction.MailTo;
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            actionRequired = DeactivateSupportAction.None;
        }

        /// <summary>
        /// Each path names a designer control and its property, or just Text for the form itself,
        /// and the field holds the default string; the names match the designer's Name values.
        /// </summary>
        [TargetedLocalizedSetting(new String[] {"Text"})]
        private static String lsText = "DeactivateSupportForm";

        [TargetedLocalizedSetting(new String[] {"label2", "Text"})]
        private static String lsLabel2Text = "Body:";

        [TargetedLocalizedSetting(new String[] {"label1", "Text"})]
        private static String lsLabel1Text = "Subject:";

        [TargetedLocalizedSetting(new String[] {"sendButton", "Text"})]
        private static String lsSendButtonText = "Send";

        [TargetedLocalizedSetting(new String[] {"mailToButton", "Text"})]
        private static String lsMailToButtonText = "MailTo";

        [TargetedLocalizedSetting(new String[] {"cancelButton", "Text"})]
        private static String lsCancelButtonText = "Cancel";
    }
}
