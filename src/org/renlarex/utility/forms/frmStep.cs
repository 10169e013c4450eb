/*
 * Base form for one step of a wizard: a subclass puts its controls into the top-down Body panel,
 * often through addLabel, and callers hook the Next and Previous clicks to move between steps.
 * Previous stays hidden until addPrevListener is called, so a first step shows only Next.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace org.renlarex.utility.forms
{
    /// <summary>
    /// A step of a use case: its controls in Body, a Next button and, once a listener
    /// is added, a Previous button, both directly on the form.
    /// </summary>
    public class frmStep : Form
    {
        protected FlowLayoutPanel Body = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false };
        private Button btnNext = new Button { Name = "btnNext", Text = "Next >", Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
        private Button btnPrev = new Button { Name = "btnPrev", Text = "< Previous", Anchor = AnchorStyles.Bottom | AnchorStyles.Left, Visible = false };

        public frmStep(string title)
        {
            this.Text = title;
            this.ClientSize = new Size(460, 340);
            // The 44-pixel bottom padding keeps the docked Body above the buttons: Body ends at
            // 340 - 44 = 296, and the buttons start at y 305.
            this.Padding = new Padding(8, 8, 8, 44);
            this.btnNext.SetBounds(370, 305, 80, 26);
            this.btnPrev.SetBounds(10, 305, 80, 26);
            // Body is added first, so it is Controls[0]; the tests reach a step's inputs through
            // that index.
            this.Controls.AddRange(new Control[] { this.Body, this.btnNext, this.btnPrev });
        }

        public void addNextListener(EventHandler listener)
        {
            this.btnNext.Click += listener;
        }

        public void addPrevListener(EventHandler listener)
        {
            this.btnPrev.Click += listener;
            this.btnPrev.Visible = true;
        }

        protected Label addLabel(string text)
        {
            // A height of 0 in MaximumSize leaves the height free while the text wraps at 430
            // pixels, inside the 444-pixel width left by the padding.
            Label label = new Label { Text = text, AutoSize = true, MaximumSize = new Size(430, 0) };
            this.Body.Controls.Add(label);
            return label;
        }
    }
}
