/*
 * Design-time support for the stacked container. Its verbs add a Panel or TableLayoutPanel and
 * remove the selected child. Each change is wrapped in a designer transaction with change
 * notifications on the Controls property. It also keeps the designer's selection and the
 * container's SelectedControl in step in both directions. Selecting a direct child sets it as the
 * container's SelectedControl. That raises SelectedControlChanged, which selects the same child in
 * the designer. The resulting SelectionChanged finds no change in the setter, so the loop stops.
 */
using System;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;

namespace Cognex.Windows.Forms
{
    /// <summary>
    ///   Designer functionality for the StackedControlContainer control that assists
    ///   adding and removing controls from the container
    /// </summary>
    internal class StackedControlContainerDesigner : ParentControlDesigner
    {

        DesignerVerb removeVerb_;
        DesignerVerbCollection verbs_;

        // Provide initialization that allows us to watch for component changes
        //
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);

            // The component is assumed to be a StackedControlContainer; any other type throws
            // here.
            StackedControlContainer container = (StackedControlContainer)component;

            ISelectionService selectionSvc
                = (ISelectionService)GetService(typeof(ISelectionService));
            if (selectionSvc != null)
            { selectionSvc.SelectionChanged += this.OnSelectionChanged; }

            // From this point, every selection change made in the container moves the designer's
            // selection to match.
            container.SelectedControlChanged += OnSelectedControlChanged;
        }

        // Need to stop watching selection changes when this designer is no longer
        // being used.
        //
        protected override void Dispose(bool disposing)
        {
            // Only the selection service handler is detached here.
            if (disposing)
            {
                ISelectionService selectionSvc
                            = (ISelectionService)GetService(typeof(ISelectionService));

                if (selectionSvc != null)
                { selectionSvc.SelectionChanged -= this.OnSelectionChanged; }
            }

            base.Dispose(disposing);
        }

        public override bool CanParent(Control control)
        {
            // Any control may be dropped into the container.
            return true;
        }

        // Add a new control of the given type to the container and select it.
        //
        void AddControl(Type controlType)
        {
            StackedControlContainer container
                        = (StackedControlContainer)Control;

            MemberDescriptor controlMemberDesc =
                        TypeDescriptor.GetProperties(Component)["Controls"];

            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
            if (host != null)
            {
                DesignerTransaction transaction = null;
                try
                {
                    try
                    {
                        transaction = host.CreateTransaction();
                        // A CheckoutException with the Canceled value ends the add silently. The
                        // finally block still commits the transaction if it was created. Any other
                        // exception propagates.
                        RaiseComponentChanging(controlMemberDesc);
                    }
                    catch (CheckoutException ce)
                    {
                        if (ce == CheckoutException.Canceled)
                        { return; }

                        throw;
                    }

                    Control child = (Control)host.CreateComponent(controlType);
                    child.Dock = DockStyle.Fill;
                    // Adding hides the child when another is already selected, so it is then
                    // selected explicitly and fills the container.
                    container.Controls.Add(child);
                    container.SelectedControl = child;

                    RaiseComponentChanged(controlMemberDesc, null, null);
                }
                finally
                {
                    if (transaction != null)
                    { transaction.Commit(); }
                }
            }
        }

        // Remove a panel from the tab control.
        //
        void OnRemove(object sender, EventArgs eevent)
        {
            StackedControlContainer container =
                        (StackedControlContainer)Component;

            if (container != null && container.Controls.Count > 0)
            {
                MemberDescriptor controlMemberDesc =
                            TypeDescriptor.GetProperties(Component)["Controls"];

                // Any selected child is removed, whether added by the verbs or dropped into the
                // container.
                Control selectedChild = container.SelectedControl;

                IDesignerHost host =
                  (IDesignerHost)GetService(typeof(IDesignerHost));

                if (host != null)
                {
                    DesignerTransaction transaction = null;
                    try
                    {
                        try
                        {
                            transaction = host.CreateTransaction();
                            RaiseComponentChanging(controlMemberDesc);
                        }
                        catch (CheckoutException ce)
                        {
                            if (ce == CheckoutException.Canceled)
                            { return; }

                            throw;
                        }

                        // Destroying the component removes it from the container, and the
                        // container's own removal handling then selects the first remaining child.
                        host.DestroyComponent(selectedChild);
                        RaiseComponentChanged(controlMemberDesc, null, null);
                    }
                    finally
                    {
                        if (transaction != null)
                        { transaction.Commit(); }
                    }
                }
            }
        }

        /// <summary>
        ///   Verbs used to Add controls to container
        /// </summary>
        public override DesignerVerbCollection Verbs
        {
            get
            {
                // The verb list is built once and reused. Only the Remove verb's enabled state is
                // recomputed on each read.
                if (verbs_ == null)
                {
                    verbs_ = new DesignerVerbCollection();

                    // Not very visible in the designer when stuffed
                    // into one property.  Not quite sure how to divide
                    // this up into sub properties
                    removeVerb_ = new DesignerVerb("Remove Control",
                                    new EventHandler(OnRemove));
                    verbs_.Add(removeVerb_);

                    verbs_.Add(new DesignerVerb("Add Panel",
                                 delegate(object param0, EventArgs param1)
                                       { AddControl(typeof(System.Windows.Forms.Panel)); }));

                    verbs_.Add(new DesignerVerb("Add TableLayoutPanel",
                                 delegate(object param0, EventArgs param1)
                                       { AddControl(typeof(System.Windows.Forms.TableLayoutPanel)); }));
                }

                // Verbs are dynamically determined disabled or enabled.
                removeVerb_.Enabled = Control.Controls.Count > 0;
                return verbs_;
            }
        }

        // Keep track of visual studio designer as user specifies selection
        // of component/controls
        //
        void OnSelectionChanged(object sender, EventArgs e)
        {
            ISelectionService selectionSvc =
                        (ISelectionService)GetService(typeof(ISelectionService));

            if (selectionSvc != null)
            {
                ICollection selectedComponents
                        = selectionSvc.GetSelectedComponents();

                StackedControlContainer container
                            = (StackedControlContainer)Control;

                // The container itself and controls that are not direct children are skipped. The
                // first direct child found becomes the selected panel.
                foreach (object selectedObject in selectedComponents)
                {
                    if (selectedObject != container)
                    {
                        Control selectedControl = selectedObject as Control;
                        if (selectedControl != null &&
                            selectedControl.Parent == container)
                        {
                            container.SelectedControl = selectedControl;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        ///   Keep the designer's selection in step with the container's
        ///   selected control.
        /// </summary>
        void OnSelectedControlChanged(object sender, EventArgs e)
        {
            ISelectionService selectionSvc =
                (ISelectionService)GetService(typeof(ISelectionService));

            if (selectionSvc != null)
            {
                StackedControlContainer container =
                                (StackedControlContainer)Control;

                // An empty container selects itself, so the designer never keeps a selection on a
                // removed child.
                if (container.SelectedControl == null)
                {
                    selectionSvc.SetSelectedComponents(
                            new Object[] { container });
                }
                else
                {
                    selectionSvc.SetSelectedComponents(
                            new Object[] { container.SelectedControl });
                }
            }// not null selection services
        }// Selected Control Changed
    }
}
