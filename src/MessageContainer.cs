using System.Windows.Forms;

namespace RenreTor
{
    /// <summary>
    /// The log panel: a tab control with the Messages, Warnings and Errors tabs over their lists.
    /// </summary>
    public class MessageContainer : TabControl
    {
        protected RBCGUI gui;
        protected MessageLog messageList;
        protected WarningMsg warningsList;
        protected ErrorMsg errorsList;
        protected MessageTab logTab;
        protected MessageTab warningsTab;
        protected MessageTab errorsTab;

        public RBCGUI GUI
        {
            get { return gui; }
        }

        public MessageLog MessageList
        {
            get { return messageList; }
        }

        public WarningMsg WarningsList
        {
            get { return warningsList; }
        }

        public ErrorMsg ErrorsList
        {
            get { return errorsList; }
        }

        public MessageTab LogTab
        {
            get { return logTab; }
        }

        public MessageTab WarningsTab
        {
            get { return warningsTab; }
        }

        public MessageTab ErrorsTab
        {
            get { return errorsTab; }
        }

        public MessageContainer(RBCGUI parent)
        {
            gui = parent;

            // The lists come first, because each MessageTab fills its grid from them when built.
            messageList = new MessageLog(this);
            warningsList = new WarningMsg(this);
            errorsList = new ErrorMsg(this);

            logTab = new MessageTab(this, "Messages");
            warningsTab = new MessageTab(this, "Warnings");
            errorsTab = new MessageTab(this, "Errors");

            this.Name = "msgContainer";
            this.Dock = DockStyle.Fill;
            // panel3 is 24 high when collapsed; this keeps the pages above zero height (Mono's
            // scrolling pages fail at zero), and panel3 clips the rest, leaving the tab headers.
            this.MinimumSize = new System.Drawing.Size(0, 60);
            this.TabPages.Add(logTab);
            this.TabPages.Add(warningsTab);
            this.TabPages.Add(errorsTab);
        }
    }
}
