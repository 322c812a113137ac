/*
 * Asks the user for a unit ID in a modal dialog, parses it as a Guid, and moves the main form to
 * that unit when the loaded MPR contains it. FindUnitByIDForm holds the typed text through its
 * get/set bindings. FindCommands reads that text only after the dialog returns OK, and it reports
 * unparsable text or an unknown ID in a message box instead of navigating.
 */
using System;
using System.Windows.Forms;
using Zenranix.Common;
using Zenranix.Modeler.UIFramework;

namespace Zenranix.MprTool.Find
{
    public class FindCommands
    {
        private readonly MainForm mainForm;

        public FindCommands(MainForm mainForm)
        {
            this.mainForm = mainForm;
        }

        public void FindUnitByID()
        {
            var findForm = new FindUnitByIDForm();
            if (!findForm.ShowDialog())
                return;

            Guid id;
            try
            {
                // An empty entry also fails here, because the form starts UnitID as an empty
                // string.
                id = new Guid(findForm.UnitID);
            }
            catch (Exception)
            {
                Dialogs.Error("Invalid ID '" + findForm.UnitID + "'.");
                return;
            }

            // This check means an ID that parses but names no loaded unit is reported to the user
            // and is not passed to SetLocation.
            if (mainForm.MprView.MprInfo.Units.ContainsKey(id))
            {
                mainForm.SetLocation(new Location() { UnitID = id });
            }
            else
            {
                Dialogs.Info("Could not find unit with ID '" + findForm.UnitID + "'.");
            }
        }
    }

    class FindUnitByIDForm : FormObject
    {
        public string UnitID { get; private set; }

        public FindUnitByIDForm()
        {
            this.UnitID = "";
        }

        public override void CollectControls(FormSpec form)
        {
            form
                .AddTextBox("Unit ID")
                .Get(() => this.UnitID)
                .Set((v) => this.UnitID = v);
        }

        public bool ShowDialog()
        {
            var dialog = new UIFrameworkForm("Find Unit By ID", this, new PropertiesFormConfig()
            {
                OKCaption = "Find"
            });
            // Only the OK result, on the button captioned Find, counts as confirmation; any other
            // dialog result returns false.
            return dialog.ShowDialog() == DialogResult.OK;
        }
    }
}
