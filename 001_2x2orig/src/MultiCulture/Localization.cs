/*
 * Passes texts through a fixed table keyed by the text itself. It returns the table's entry, or
 * the text unchanged when there is no entry. The lookup is applied to a form and all of its nested
 * controls, to the top-level items of a context menu, or to a single strip item.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiCulture
{
    /// <summary>
    /// Puts the program's texts through its string table; a text with no entry stays as it is
    /// </summary>
    public static class Localization
    {
        public delegate void CultureChangedEventHandler(object sender, EventArgs e);

        public static event CultureChangedEventHandler CultureChanged;

        // The program's language: English
        private static Dictionary<string, string> _strings = new Dictionary<string, string>()
        {
            { "NextLessonAt", "Next lesson at {0}" },
        };

        /// <summary>
        /// A null text is returned as null without a lookup, because TryGetValue throws on a null
        /// key.
        /// </summary>
        public static string Translate(string text)
        {
            string translated;
            if (text != null && _strings.TryGetValue(text, out translated))
                return translated;
            return text;
        }

        public static void SetToolStripItemText(ToolStripItem item, string text)
        {
            item.Text = Translate(text);
        }

        public static void SubscribeForm(Form form)
        {
            TranslateControl(form);
        }

        /// <summary>
        /// Only the menu's direct items are visited. Items inside drop-downs keep their text.
        /// </summary>
        public static void SubscribeContextMenu(ContextMenuStrip menu)
        {
            foreach (ToolStripItem item in menu.Items)
                SetToolStripItemText(item, item.Text);
        }

        /// <summary>
        /// Walks depth-first, so every nested control's Text goes through Translate.
        /// </summary>
        private static void TranslateControl(Control control)
        {
            control.Text = Translate(control.Text);
            foreach (Control child in control.Controls)
                TranslateControl(child);
        }
    }
}
