// Stand-in for the UI framework of the Zenranix modeler libraries, which can't be had: forms that
// a FormObject describes, shown as Windows Forms dialogs.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Zenranix.Modeler.UIFramework
{
  public abstract class FormObject
  {
    public abstract void CollectControls(FormSpec form);
  }

  public class FormSpec
  {
    internal readonly List<TextBoxSpec> TextBoxes = new List<TextBoxSpec>();

    public TextBoxSpec AddTextBox(string label)
    {
      var textBox = new TextBoxSpec(label);
      TextBoxes.Add(textBox);
      return textBox;
    }
  }

  public class TextBoxSpec
  {
    internal readonly string Label;
    internal Func<string> Getter;
    internal Action<string> Setter;

    internal TextBoxSpec(string label)
    {
      Label = label;
    }

    public TextBoxSpec Get(Func<string> getter)
    {
      Getter = getter;
      return this;
    }

    public TextBoxSpec Set(Action<string> setter)
    {
      Setter = setter;
      return this;
    }
  }

  public class PropertiesFormConfig
  {
    public string OKCaption { get; set; }
  }

  /// <summary>
  /// A labelled text box per AddTextBox, filled from its Get. OK hands each text to its Set.
  /// </summary>
  public class UIFrameworkForm : Form
  {
    public UIFrameworkForm(string title, FormObject formObject, PropertiesFormConfig config)
    {
      var form = new FormSpec();
      formObject.CollectControls(form);

      Text = title;
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterParent;
      MaximizeBox = false;
      MinimizeBox = false;
      ShowInTaskbar = false;

      var top = 12;
      var textBoxes = new List<TextBox>();
      foreach (var spec in form.TextBoxes)
      {
        Controls.Add(new Label() { Text = spec.Label, Location = new Point(12, top + 3), AutoSize = true });
        var textBox = new TextBox() { Text = spec.Getter(), Location = new Point(100, top), Width = 280 };
        Controls.Add(textBox);
        textBoxes.Add(textBox);
        top += 30;
      }

      var ok = new Button() { Text = config.OKCaption, DialogResult = DialogResult.OK, Location = new Point(224, top + 8) };
      ok.Click += (sender, e) =>
      {
        for (var i = 0; i < textBoxes.Count; i++)
          form.TextBoxes[i].Setter(textBoxes[i].Text);
      };
      var cancel = new Button() { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(305, top + 8) };
      Controls.Add(ok);
      Controls.Add(cancel);
      AcceptButton = ok;
      CancelButton = cancel;
      ClientSize = new Size(392, top + 43);
    }
  }

  /// <summary>
  /// Message boxes owned by the form given to Init.
  /// </summary>
  public static class Dialogs
  {
    private static Form owner;

    public static void Init(Form owner)
    {
      Dialogs.owner = owner;
    }

    public static void Error(string message)
    {
      MessageBox.Show(owner, message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    public static void Info(string message)
    {
      MessageBox.Show(owner, message, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
    }
  }
}

namespace Zenranix.Modeler.UIFramework.Windows
{
  /// <summary>
  /// The framework's dialogs are the Windows Forms ones above, so there is nothing to register.
  /// </summary>
  public static class DialogHandlersUtil
  {
    public static void RegisterDialogHandlers()
    {
    }
  }
}
