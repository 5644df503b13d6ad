/*
 * Builds the main editing window around a Display, a gadget list and an editor panel, and keeps
 * them in step with the current Document. Acquired sensor images are handed to the UI thread and
 * shown. Each document change pushes a snapshot onto the undo buffer and may rerun the job.
 * Selection from the list or from the display goes through Select, which swaps the editor and the
 * display's selection. An editor may start an editing context, and placing a new gadget likewise
 * takes the display's mouse events until it reports that it is done.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Cognex.Utilities;
using Cognex.Windows.Forms;
using Cognex.VS03Shared;

namespace Cognex.VS03
{
    /// <summary>
    /// The main window: the sensor's images with the document's shapes, its gadgets, the selected
    /// gadget's editor, undo and redo, Run and Retrain, and the top-level dialogs.
    /// </summary>
    public partial class MainForm : Form
    {
        private readonly Platform platform_;
        private readonly FtpServer ftp_;
        private readonly Sensor sensor_;
        private readonly Display display_ = new Display { Dock = DockStyle.Fill, RenderOptions = new GadgetRenderOptions() };
        private readonly ListBox gadgets_ = new ListBox { Dock = DockStyle.Top, Height = 150 };
        private readonly Panel editorPanel_ = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
        private readonly ToolStripStatusLabel status_ = new ToolStripStatusLabel();
        /// <summary>
        /// Holds Document snapshots: the Document setter seeds it only while it can neither undo
        /// nor redo, and OnDocumentChanged pushes after each change.
        /// </summary>
        private readonly UndoBuffer<Document> undo_ = new UndoBuffer<Document>();
        private Document document_;
        private ImageWrapper image_;
        /// <summary>
        /// The gadget being placed; while non-null, mouse events go to it before any editing
        /// context, and it is not yet part of the document.
        /// </summary>
        private Gadget placing_;
        /// <summary>
        /// The editing context an editor has started, if any; it gets the display's mouse events
        /// and is cancelled whenever a selection, a placement or another context begins.
        /// </summary>
        private IEditingContext context_;
        private Control editor_;
        /// <summary>
        /// Guards Select against re-entry, because changing gadgets_.SelectedItem and
        /// display_.SelectedShapes inside Select raises the very events that call Select.
        /// </summary>
        private bool selecting_;
        /// <summary>
        /// Set once from the sensor; it filters the Add menu and marks each acquired image as
        /// colour or not.
        /// </summary>
        private readonly bool colour_;

        public MainForm(Platform platform, FtpServer ftp, Sensor sensor)
        {
            platform_ = platform;
            ftp_ = ftp;
            sensor_ = sensor;
            Text = sensor.Name;
            Size = new Size(1200, 760);
            MenuStrip menu = new MenuStrip();
            // Undo and Redo hand the buffer's Can check and step method to Restore, which does
            // nothing when that step is unavailable.
            Add(menu, "&Job", "&Run", (Action)(() => Run(DocumentRunMode.Run)), "Re&train", (Action)Retrain, "&Undo", (Action)(() => Restore(undo_.CanUndo, undo_.Undo)),
                "Re&do", (Action)(() => Restore(undo_.CanRedo, undo_.Redo)), "Tri&gger", (Action)Trigger, "&Live", (Action)Live, "Save &as...", (Action)SaveAs);
            ToolStripMenuItem add = (ToolStripMenuItem)menu.Items.Add("&Add");
            colour_ = sensor.SupportsColor();
            // Colour detectors train on colour images, which only a colour sensor sends.
            foreach (Type t in typeof(Gadget).Assembly.GetTypes().Where(t => !t.IsAbstract && (t.IsSubclassOf(typeof(Detector)) || t.IsSubclassOf(typeof(PartFinderGadget)))
                && (colour_ || t != typeof(ColorDetector))).OrderBy(t => t.Name))
                add.DropDownItems.Add(t.Name, null, (s, e) => Place((Gadget)Activator.CreateInstance(t)));
            AddDialogs(menu);
            Panel side = new Panel { Dock = DockStyle.Right, Width = 460 };
            side.Controls.Add(editorPanel_);
            side.Controls.Add(gadgets_);
            // WinForms docks from the back of the z-order, so the status strip, menu and side
            // panel, added later, take their edges before the Fill display takes what is left.
            Controls.Add(display_);
            Controls.Add(side);
            Controls.Add(menu);
            Controls.Add(new StatusStrip { Items = { status_ } });
            MainMenuStrip = menu;
            // A non-gadget shape selected on the display becomes null through 'as', which clears
            // the selection.
            gadgets_.SelectedIndexChanged += (s, e) => Select(gadgets_.SelectedItem as Gadget);
            display_.SelectedShapes.CollectionChanged += (s, e) => Select(display_.SelectedShapes.FirstOrDefault() as Gadget);
            // Placement takes precedence over an editing context; with neither, this handler only
            // focuses the display.
            display_.MouseDown += (s, e) => { display_.Focus(); if (placing_ != null) placing_.PlacementMouseDown(display_, e); else if (context_ != null) context_.MouseDown(e); };
            display_.MouseMove += (s, e) => { if (placing_ != null) placing_.PlacementMouseMove(display_, e); else if (context_ != null) context_.MouseMove(e); };
            display_.MouseUp += OnDisplayMouseUp;
            // Refits only once an image exists, since image_ is null until the first one is shown.
            display_.Resize += (s, e) => { if (image_ != null) display_.AdjustForFullScreen(image_.Size); };
            sensor_.ISensor.SensorEvent += OnSensorEvent;
            // A simulator gets a blank image of the sensor's size at once; a real sensor is
            // triggered when the window is first shown, so its first image arrives through
            // OnSensorEvent.
            if (sensor_.IsSimulator)
                ShowImage(new ImageWrapper(new GrayImage(sensor_.ImageSize.Width, sensor_.ImageSize.Height)));
            else
                Shown += (s, e) => Trigger();
        }

        public Sensor Sensor { get { return sensor_; } }

        /// <summary>The job shown and edited; a new one (or one from the undo buffer) replaces the old.</summary>
        public Document Document
        {
            get { return document_; }
            set
            {
                // Clearing the selection first disposes the editor and cancels any editing context
                // tied to the old document.
                Select(null);
                if (document_ != null)
                {
                    document_.DocumentChanged -= OnDocumentChanged;
                    document_.ShapeCollectionChanged -= OnShapesChanged;
                }
                document_ = value;
                document_.DocumentChanged += OnDocumentChanged;
                document_.ShapeCollectionChanged += OnShapesChanged;
                display_.Document = value;
                // Rebuilds the gadget list for the new document; the handler ignores its
                // arguments.
                OnShapesChanged(null, null);
                // Only an empty buffer is seeded, so the first document becomes the base state; a
                // document set by Restore is pushed only if the buffer then reports neither undo
                // nor redo.
                if (!undo_.CanUndo && !undo_.CanRedo)
                    undo_.Push(value);
            }
        }

        private static void Add(MenuStrip menu, string title, params object[] items)
        {
            ToolStripMenuItem m = (ToolStripMenuItem)menu.Items.Add(title);
            // items alternates title and Action, so the loop steps by two; copying each Action
            // into a loop-local variable binds every item to its own command, and an odd count
            // throws on the last index.
            for (int i = 0; i < items.Length; i += 2)
            {
                Action a = (Action)items[i + 1];
                m.DropDownItems.Add((string)items[i], null, (s, e) => a());
            }
        }

        /// <summary>The top-level dialogs (MainForm.Dialogs.cs).</summary>
        partial void AddDialogs(MenuStrip menu);

        private void OnSensorEvent(object sender, SensorEventArgs e)
        {
            // Only acquired-image events are handled; every other event ID is ignored.
            if (e.EventID != (int)Cognex.Checker.SDK.Core.CheckMateEventID.CheckMateAcquiredImageID)
                return;
            ImageAcquiredEventArgs a = new ImageAcquiredEventArgs(e);
            ImageWrapper image = new ImageWrapper(new GrayImage(new Size(a.Meta.Width, a.Meta.Height), a.ImageData, a.ImageDataOffset), colour_);
            // BeginInvoke queues the display update on the UI thread without blocking the event
            // source.
            BeginInvoke((Action)(() => ShowImage(image)));
        }

        private void ShowImage(ImageWrapper image)
        {
            image_ = image;
            display_.Image = image;
            display_.AdjustForFullScreen(image.Size);
        }

        private void Trigger()
        {
            if (!sensor_.IsSimulator)
                sensor_.Rpc.SendExternalTrigger();
        }

        private bool live_;
        private void Live()
        {
            // Toggles streaming, sending 5 when turned on and 0 when turned off; on a simulator
            // live_ stays false, so 0 is always sent.
            live_ = !live_ && !sensor_.IsSimulator;
            sensor_.Rpc.StreamImagesMode(live_ ? 5 : 0);
        }

        /// <summary>The sensor stores its job under the name asked for, a job file as the job manager lists it.</summary>
        private void SaveAs()
        {
            string name = Microsoft.VisualBasic.Interaction.InputBox("Job name:", "Save as", "");
            // An empty answer saves nothing; ChangeExtension adds or replaces the extension, so
            // "Line1" becomes "Line1.ckr2" and "a.b" becomes "a.ckr2".
            if (name.Length > 0)
                sensor_.Rpc.SaveAs(System.IO.Path.ChangeExtension(name, ".ckr2"), 0, DateTime.Now.Ticks);
        }

        private void Run(DocumentRunMode mode)
        {
            // Without an image nothing runs; the document's last user input state is passed along
            // with the mode.
            if (image_ != null)
                document_.Run(image_, document_.LastUserInputState, mode);
        }

        private void Retrain()
        {
            status_.Text = document_.Retrain(image_).ToString();
        }

        private void OnDocumentChanged(object sender, DataEventArgs<DocumentRunMode> e)
        {
            // Every change snapshots the document for undo; a change that names a run mode other
            // than None also reruns the job on the current image.
            undo_.Push(document_);
            if (e.Data != DocumentRunMode.None)
                Run(e.Data);
        }

        private void Restore(bool can, Func<Document> get)
        {
            if (!can)
                return;
            // The document from the buffer gets this window's sensor before it replaces the
            // current one, and Snap then reruns it on the current image.
            Document d = get();
            d.Sensor = sensor_;
            Document = d;
            Run(DocumentRunMode.Snap);
        }

        private void OnShapesChanged(object sender, EventArgs e)
        {
            object selected = gadgets_.SelectedItem;
            gadgets_.BeginUpdate();
            gadgets_.Items.Clear();
            // Lists the document's shapes, plus the part finder when one exists but is disabled;
            // the earlier selection is restored only if that same object is still listed.
            gadgets_.Items.AddRange(document_.Shapes.Concat(document_.PartFinder != null && !document_.PartFinderEnabled ? new IShape[] { document_.PartFinder } : new IShape[0]).ToArray());
            if (selected != null && gadgets_.Items.Contains(selected))
                gadgets_.SelectedItem = selected;
            gadgets_.EndUpdate();
        }

        /// <summary>Shows the gadget's editor beside the display; an editor's editing context gets the display's mouse until it ends.</summary>
        private void Select(Gadget g)
        {
            // Returns when re-entered, or when the existing editor was made for g, which keeps
            // that editor and any editing context.
            if (selecting_ || (editor_ != null && editor_.Tag == g))
                return;
            selecting_ = true;
            try
            {
                // Any running context is ended with cancelEdits true before the old editor is
                // disposed, so its edits in progress are discarded.
                EndContext(true);
                if (editor_ != null)
                    editor_.Dispose();
                editor_ = null;
                gadgets_.SelectedItem = g;
                // ToList copies the shapes first because the loop removes from SelectedShapes; g
                // itself stays selected.
                foreach (IShape s in display_.SelectedShapes.Where(s => s != g).ToList())
                {
                    s.IsSelected = false;
                    display_.SelectedShapes.Remove(s);
                }
                // Returning inside try still runs finally, so selecting_ is cleared.
                if (g == null)
                    return;
                if (!display_.SelectedShapes.Contains(g))
                {
                    g.IsSelected = true;
                    display_.SelectedShapes.Add(g);
                }
                // Anything that is not a Detector is cast to PartFinderGadget, so any other Gadget
                // type throws InvalidCastException here.
                editor_ = g is Detector ? ((Detector)g).CreateEditor(display_, undo_) : ((PartFinderGadget)g).CreateEditor(display_, undo_);
            }
            finally
            {
                selecting_ = false;
            }
            if (editor_ == null)
                return;
            // The Tag records which gadget the editor serves; the early return at the top of
            // Select compares against it.
            editor_.Tag = g;
            IEditingContextTrigger trigger = editor_ as IEditingContextTrigger;
            // Starting a context cancels any earlier one, disables the display's shape handling
            // and passes EndContext as the callback that finishes it.
            if (trigger != null)
                trigger.StartEditingContext += (s, e) =>
                {
                    EndContext(true);
                    context_ = e.EditingContext;
                    display_.ShapesEnabled = false;
                    e.EditingContext.Start(display_, EndContext);
                    status_.Text = context_.Title;
                };
            editorPanel_.Controls.Add(editor_);
        }

        private void EndContext(bool cancelEdits)
        {
            IEditingContext c = context_;
            // context_ is cleared before End, so if End calls back into EndContext the second call
            // finds no context and only resets the display.
            context_ = null;
            display_.ShapesEnabled = true;
            if (c != null)
                c.End(cancelEdits);
            status_.Text = "";
        }

        /// <summary>A new gadget is placed by clicking (or dragging on) the image; the display's own shape handling is off meanwhile.</summary>
        private void Place(Gadget g)
        {
            // Any editing context is cancelled first so that the placing gadget alone receives the
            // mouse.
            EndContext(true);
            g.Document = document_;
            placing_ = g;
            display_.ShapesEnabled = false;
            // Shows the gadget's own prompt when PlacementStart returns one, otherwise a generic
            // prompt naming its type.
            status_.Text = g.PlacementStart(display_) ?? "Click the image to place " + g.GetType().Name;
            display_.Focus();
        }

        private void OnDisplayMouseUp(object sender, MouseEventArgs e)
        {
            if (context_ != null)
                context_.MouseUp(e);
            Gadget g = placing_;
            // The context sees every mouse-up; placement ends only when PlacementMouseUp returns
            // true, and until then placing_ keeps receiving events.
            if (g == null || !g.PlacementMouseUp(display_, e, document_.LocalSensor))
                return;
            placing_ = null;
            display_.ShapesEnabled = true;
            status_.Text = "";
            // A part finder replaces the document's part finder; any other gadget is added as a
            // detector.
            if (g is PartFinderGadget)
                document_.PartFinder = (PartFinderGadget)g;
            else
                document_.Detectors.Add((Detector)g);
            // Selection is deferred with BeginInvoke so it runs after this mouse-up handler
            // returns.
            BeginInvoke((Action)(() => Select(g)));
        }
    }
}
