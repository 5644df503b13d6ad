/*
 * Provides static helpers for a Windows Forms application: marshaling structs to and from byte
 * arrays, building 8-bit greyscale bitmaps, loading cursors and shell icons, closing dialogs owned
 * by a window, and reading or writing text, images and binary-serialized objects. The file helpers
 * catch every exception, report it through the ShowMessageBox overloads, and return false or null
 * instead of throwing. Native shell and window calls go through SafeNativeMethods, and several of
 * them are skipped when IsWindows is false. CreateBitmap shares one cached grey palette from
 * GreyPalette. DeserializeObjectFromFile can plug in MissingTypesBinder to resolve unknown types
 * to object.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using Cognex.Windows.Forms;
using Cognex.Utilities.Properties;
using System.Drawing.Imaging;

namespace Cognex.Utilities
{
  public static class Utility
  {
    #region Public StructToBytes

    //---------------------------------------------------------------------------
    public static void StructToBytes<T>(T obj, byte[] bytes, int offset)
    {
      // The array is pinned so the garbage collector cannot move it while the marshaler writes
      // through the raw address. bytes must have at least Marshal.SizeOf(obj) bytes free from
      // offset; for example, a 12-byte struct at offset 4 needs an array length of 16 or more.
      GCHandle pinnedHandle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
      IntPtr bytesAddr = Marshal.UnsafeAddrOfPinnedArrayElement(bytes, offset);
      // Passing false means nothing already at the address is freed first, which suits a plain
      // byte buffer.
      Marshal.StructureToPtr(obj, bytesAddr, false);
      pinnedHandle.Free();
    }
    //---------------------------------------------------------------------------
    public static byte[] StructToBytes<T>(T obj)
    {
      // The buffer is sized from the marshaled layout of obj, which can differ from its managed
      // size.
      byte[] bytes = new byte[Marshal.SizeOf(obj)];
      StructToBytes(obj, bytes, 0);
      return bytes;
    }
    //---------------------------------------------------------------------------
    public static T BytesToStruct<T>(byte[] bytes)
    {
      // Reads a T from the start of the array, so the array must be at least
      // Marshal.SizeOf(typeof(T)) bytes long.
      GCHandle pinnedHandle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
      IntPtr bytesAddr = Marshal.UnsafeAddrOfPinnedArrayElement(bytes, 0);
      T obj = (T)Marshal.PtrToStructure(bytesAddr, typeof(T));
      pinnedHandle.Free();

      return obj;
    }
    //---------------------------------------------------------------------------
    public static T BytesToStruct<T>(byte[] bytes, int offset)
    {
      GCHandle pinnedHandle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
      // Reads from offset, so structs packed back to back can be read in turn by stepping offset
      // by the struct size.
      IntPtr bytesAddr = Marshal.UnsafeAddrOfPinnedArrayElement(bytes, offset);
      T obj = (T)Marshal.PtrToStructure(bytesAddr, typeof(T));
      pinnedHandle.Free();

      return obj;
    }
    #endregion

    #region Public methods

    //---------------------------------------------------------------------------
    public static Object MemberwiseClone(Object obj)
    {
      // use reflection to access the protected MemberwiseClone method
      MethodInfo cloneMethod = typeof(Object).GetMethod("MemberwiseClone",
          BindingFlags.Instance | BindingFlags.NonPublic);

      // The clone is shallow: its reference fields point to the same objects as the original's.
      Object newObject = cloneMethod.Invoke(obj, null);
      Type objType = newObject.GetType();

      // now null-out every field that is a delegate
      for (Type type = objType; type != typeof(Object); type = type.BaseType)
      {
        // Each class in the hierarchy is visited because GetFields on one type does not return
        // private fields declared in its base classes. Clearing delegate fields keeps the clone
        // from sharing event subscribers with the original.
        foreach (FieldInfo field in type.GetFields(BindingFlags.Instance |
             BindingFlags.NonPublic | BindingFlags.Public))
        {
          if (field.FieldType.IsSubclassOf(typeof(MulticastDelegate)))
          {
            field.SetValue(newObject, null);
          }
        }
      }

      return newObject;
    }

    //---------------------------------------------------------------------------
    private static ColorPalette palette_;
    public static ColorPalette GreyPalette()
    {
      // The palette is built once and cached in palette_, so every bitmap from CreateBitmap
      // receives this same instance.
      if (palette_ == null)
      {
        // ColorPalette has no public constructor, so one is taken from a throwaway 1x1 indexed
        // bitmap and then filled in.
        using (Bitmap bmp = new Bitmap(1, 1, PixelFormat.Format8bppIndexed))
          palette_ = bmp.Palette;
        // Entry i becomes the grey with all three channels equal to i: pixel byte 0 is black, 255
        // is white and 128 is mid grey.
        for (int i = 0; i < 256; ++i)
          palette_.Entries[i] = Color.FromArgb(255, i, i, i);
      }
      return palette_;
    }
    //------------------------------------------------------------------------
    public static Bitmap CreateBitmap(byte[] bmBytes, int offset, int width, int height)
    {
      Bitmap bm = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
      // Bitmap.Palette hands back a copy, so the palette takes effect only when it is assigned
      // through the setter.
      bm.Palette = GreyPalette();

      BitmapData bmData = bm.LockBits(new Rectangle(0, 0, width, height),
         ImageLockMode.WriteOnly, bm.PixelFormat);

      // Rows are copied one at a time because Stride is padded to a multiple of four bytes. For
      // width 10 the stride is 12, so source row r starts at offset + 10r but lands at Scan0 +
      // 12r. bmBytes must hold at least offset + width * height bytes.
      for (int row = 0; row < height; ++row)
        Marshal.Copy(bmBytes, offset + row * width,
          new IntPtr(bmData.Scan0.ToInt64() + (long)row * bmData.Stride), width);

      // Unlocking commits the copied pixels into the bitmap before it is returned.
      bm.UnlockBits(bmData);
      return bm;
    }
    //---------------------------------------------------------------------------
    internal static bool IsWindows
    {
      // Win32NT covers the NT-based Windows family; other platforms take the managed fallbacks or
      // early returns below.
      get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
    }
    //---------------------------------------------------------------------------
    public static Cursor LoadColorCursor(byte[] bytes)
    {
      // The native cursor loader needs a file path, so the bytes are written to a temporary file
      // first, on every platform.
      string tempCurPath = Path.GetTempFileName();
      File.WriteAllBytes(tempCurPath, bytes);

      Cursor cursor;
      // The temporary file is removed through the using block once the cursor has been created,
      // whichever branch ran.
      using ( new DisposableAction(delegate { File.Delete(tempCurPath); }) )
        cursor = IsWindows ? new Cursor(SafeNativeMethods.LoadCursorFromFile(tempCurPath)) : new Cursor(new MemoryStream(bytes));

      return cursor;
    }
    //---------------------------------------------------------------------------
    public static System.Drawing.Icon GetIcon(string fileName, bool large,
      bool selected)
    {
      // Off Windows there is no shell icon lookup, so callers must handle a null icon.
      if (!IsWindows)
        return null;
      NativeMethods.SHFILEINFO shinfo = new NativeMethods.SHFILEINFO();

      // SHGFI_USEFILEATTRIBUTES makes the shell pick the icon from the name and the normal-file
      // attribute, so fileName need not exist on disk.
      NativeMethods.SHGFI flags = NativeMethods.SHGFI.SHGFI_ICON |
        NativeMethods.SHGFI.SHGFI_ADDOVERLAYS |
        NativeMethods.SHGFI.SHGFI_USEFILEATTRIBUTES |
        NativeMethods.SHGFI.SHGFI_SHELLICONSIZE;

      if (large)
        flags |= NativeMethods.SHGFI.SHGFI_LARGEICON;
      else
        flags |= NativeMethods.SHGFI.SHGFI_SMALLICON;

      if (selected)
        flags |= NativeMethods.SHGFI.SHGFI_SELECTED;

      // get the icon from the file
      IntPtr hSuccess = SafeNativeMethods.SHGetFileInfo(
        fileName, NativeMethods.FILE_ATTR.FILE_ATTRIBUTE_NORMAL, ref shinfo,
        (uint)Marshal.SizeOf(shinfo), flags);

      // The return value of SHGetFileInfo is not checked; an empty icon handle is what signals
      // failure.
      if (shinfo.hIcon == IntPtr.Zero)
        return null;

      // make an Icon object from the icon handle
      System.Drawing.Icon icon = System.Drawing.Icon.FromHandle(shinfo.hIcon);

      // Force the icon object to own the handle (so it's properly
      // released). This solution is somewhat hacky, but it seems to be the
      // only available mechanism.
      FieldInfo fieldInfo = icon.GetType().GetField("ownHandle",
        BindingFlags.Instance | BindingFlags.NonPublic);

      fieldInfo.SetValue(icon, true);

      return icon;
    }
    //---------------------------------------------------------------------------
    public static bool ShowFileExtensions()
    {
      NativeMethods.SHELLFLAGSTATE shellFlags;
      SafeNativeMethods.SHGetSettings(
        out shellFlags, NativeMethods.SHELLFLAGMASK.SSF_SHOWEXTENSIONS);

      // Only the show-extensions flag was requested, so any nonzero value in the returned flag
      // word means extensions are shown.
      return (shellFlags.field != 0);
    }
    //---------------------------------------------------------------------------
    private static int KillSystemDialog(IntPtr hWnd, IntPtr myHandle)
    {
      // EnumWindows calls this once per top-level window, with myHandle being the control handle
      // passed to it.
      int nStyle = SafeNativeMethods.GetWindowLong(hWnd, -16);

      // only visible windows are dismissed
      bool bVisible = (nStyle & 0x10000000) != 0;

      // Check if we own the dialog
      IntPtr hOwner = hWnd;
      // The owner chain is followed upward until it reaches myHandle or runs out of owners, so
      // dialogs owned indirectly through another owned window are also found.
      do
      {
        hOwner = SafeNativeMethods.GetWindow(hOwner, 
          NativeMethods.GetWindowConstants.GW_OWNER);
      } 
      while (hOwner != myHandle && hOwner != IntPtr.Zero);

      // EndDialog closes the dialog with result zero.
      if (bVisible && hOwner == myHandle)
        SafeNativeMethods.EndDialog(hWnd, IntPtr.Zero);
      // Returning nonzero tells EnumWindows to continue, so every top-level window is visited.
      return 1;
    }
    //---------------------------------------------------------------------------
    public static void KillOwnedDialogs(Control control)
    {
      if (control == null)
        throw new ArgumentNullException("control");

      // control.Handle is passed through as the callback's second argument, and the delegate only
      // needs to live for this synchronous call.
      SafeNativeMethods.EnumWindows(new NativeMethods.EnumWindowsProc(KillSystemDialog),
        control.Handle);
    }
    //---------------------------------------------------------------------------
    public static bool WriteStringToFile(string fileName, string text,
      IWin32Window messageBoxOwner)
    {
      try
      {
        // StreamWriter overwrites an existing file. Any failure, including a null or bad path,
        // shows a message box and returns false rather than throwing.
        using (StreamWriter writer = new StreamWriter(fileName))
          writer.Write(text);

        return true;
      }
      catch (Exception exc)
      {
        ShowMessageBox(messageBoxOwner, Resources.ProblemWritingFile +
          Environment.NewLine + exc.Message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        return false;
      }
    }
    //---------------------------------------------------------------------------
    public static bool SerializeObjectToFile(string fileName, object obj,
      IWin32Window messageBoxOwner)
    {
      try
      {
        // FileMode.Create truncates an existing file. A graph that is not serializable makes
        // Serialize throw, which is reported through the message box.
        using (FileStream stream = new FileStream(fileName, FileMode.Create,
               FileAccess.Write))
        {
          BinaryFormatter bf = new BinaryFormatter();
          bf.Serialize(stream, obj);
          return true;
        }
      }
      catch (Exception exc)
      {
        ShowMessageBox(messageBoxOwner,
          Resources.ProblemWritingFile + Environment.NewLine + exc.Message,
          MessageBoxButtons.OK, MessageBoxIcon.Hand);

        return false;
      }
    }
    //---------------------------------------------------------------------------
    public static bool SaveImageToFile(string fileName, Image image,
      ImageFormat format, IWin32Window messageBoxOwner)
    {
      // Null arguments throw before the try block, so they reach the caller instead of becoming a
      // message box. Other save errors return false, and their message omits the exception text.
      if (fileName == null)
        throw new ArgumentNullException("fileName");
      if (image == null)
        throw new ArgumentNullException("image");

      try
      {
        image.Save(fileName, format);
        return true;
      }
      catch (Exception)
      {
        ShowMessageBox(messageBoxOwner, Resources.ProblemWritingFile,
          MessageBoxButtons.OK, MessageBoxIcon.Hand);
        return false;
      }
    }
    //---------------------------------------------------------------------------
    public static string ReadStringFromFile(string fileName,
      IWin32Window messageBoxOwner)
    {
      try
      {
        // Any failure returns null, not an empty string, so callers can tell an empty file from an
        // unreadable one.
        using (StreamReader reader = new StreamReader(fileName))
          return reader.ReadToEnd();
      }
      catch (Exception exc)
      {
        ShowMessageBox(messageBoxOwner, Resources.ProblemReadingFile +
          Environment.NewLine + exc.Message, MessageBoxButtons.OK,
          MessageBoxIcon.Hand);
        return null;
      }
    }
    //---------------------------------------------------------------------------
    public static object DeserializeObjectFromFile(string fileName,
       IWin32Window messageBoxOwner, bool skipUnrecognizedTypes)
    {
      BinaryFormatter bf = new BinaryFormatter();
      // With this binder, type names that cannot be resolved are mapped to object instead of
      // failing the lookup.
      if (skipUnrecognizedTypes)
        bf.Binder = new MissingTypesBinder();

      try
      {
        using (FileStream stream = new FileStream(fileName, FileMode.Open,
          FileAccess.Read))
        {

          return bf.Deserialize(stream);
        }
      }
      catch (Exception exc)
      {
        ShowMessageBox(messageBoxOwner,
          Resources.ProblemReadingFile + Environment.NewLine + exc.Message,
          MessageBoxButtons.OK, MessageBoxIcon.Hand);
        return null;
      }
    }
    //---------------------------------------------------------------------------
    public static Image ReadImageFromFile(string fileName, IWin32Window messageBoxOwner)
    {
      try
      {
        using (FileStream stream = new FileStream(fileName, FileMode.Open,
          FileAccess.Read))
        {
          // The whole file is copied into memory, so the returned Image depends on a MemoryStream
          // rather than on the file, which is released when the FileStream closes.
          // Image.FromStream needs its stream for the image's lifetime, so that MemoryStream is
          // left undisposed.
          byte[] bytes = new byte[stream.Length];
          stream.Read(bytes, 0, bytes.Length);
          return Image.FromStream(new MemoryStream(bytes));
        }
      }
      catch (OutOfMemoryException)
      {
        // GDI+ reports data it cannot decode as OutOfMemoryException, so that case gets the
        // invalid-format message.
        ShowMessageBox(messageBoxOwner,
            Resources.InvalidImageFormat,
            MessageBoxButtons.OK, MessageBoxIcon.Hand);
        return null;
      }
      catch (Exception)
      {
        ShowMessageBox(messageBoxOwner,
            Resources.ProblemReadingFile,
            MessageBoxButtons.OK, MessageBoxIcon.Hand);
        return null;
      }
    }
    //---------------------------------------------------------------------------
    public static void SetSystemBusy(bool value)
    {
      // Off Windows the call does nothing.
      if (!IsWindows)
        return;
      if (value)
      {
        // ES_CONTINUOUS with ES_SYSTEM_REQUIRED keeps the system from sleeping until the state is
        // changed again. The request belongs to the calling thread, so SetSystemBusy(false) needs
        // to come from the same thread.
        SafeNativeMethods.SetThreadExecutionState(
          NativeMethods.ExecutionState.ES_CONTINUOUS |
          NativeMethods.ExecutionState.ES_SYSTEM_REQUIRED);
      }
      else
      {
        // ES_CONTINUOUS alone clears the earlier system-required request.
        SafeNativeMethods.SetThreadExecutionState(
          NativeMethods.ExecutionState.ES_CONTINUOUS);
      }
    }

    //---------------------------------------------------------------------------
    public static DialogResult ShowMessageBox(IWin32Window owner, string message,
      MessageBoxButtons buttons, MessageBoxIcon icon,
      MessageBoxDefaultButton defaultButton)
    {
      // Every overload ends here, with the application's product name as the caption.
      return LocalizedMessageBox.Show(owner, message, Application.ProductName,
        buttons, icon, defaultButton);
    }
    //---------------------------------------------------------------------------
    public static DialogResult ShowMessageBox(IWin32Window owner, string message,
      MessageBoxButtons buttons, MessageBoxIcon icon)
    {
      // The shorter overloads chain into this one, defaulting in turn to the first button as
      // default, then no icon, then a single OK button.
      return ShowMessageBox(owner, message, buttons, icon,
        MessageBoxDefaultButton.Button1);
    }
    //---------------------------------------------------------------------------
    public static DialogResult ShowMessageBox(IWin32Window owner, string message,
      MessageBoxButtons buttons)
    {
      return ShowMessageBox(owner, message, buttons, MessageBoxIcon.None);
    }
    //---------------------------------------------------------------------------
    public static DialogResult ShowMessageBox(IWin32Window owner, string message)
    {
      return ShowMessageBox(owner, message, MessageBoxButtons.OK);
    }
    //---------------------------------------------------------------------------
    public static void SimulateClick(LinkLabel linkLabel, InvokePaintCallback invokePaint)
    {
      if (linkLabel == null)
        throw new ArgumentNullException("linkLabel");
      if (invokePaint == null)
        throw new ArgumentNullException("invokePaint");

      // linkLabel.Tag holds the timer while the highlight shows. A second call within 300 ms does
      // nothing, and so does a call on a label whose Tag already holds anything else.
      if (linkLabel.Enabled && linkLabel.Tag == null)
      {
        Timer t = new Timer();
        // The original link colour is kept on the timer so the tick handler can restore it.
        t.Tag = linkLabel.LinkColor;
        linkLabel.LinkColor = linkLabel.ActiveLinkColor;
        linkLabel.Tag = t;

        using (Graphics g = linkLabel.CreateGraphics())
        using (PaintEventArgs pea = new PaintEventArgs(g,
          linkLabel.ClientRectangle))
        {
          // The callback paints right away, so the active colour shows before the click is
          // performed below.
          invokePaint(linkLabel, pea);
        }
#pragma warning disable 168
        // On the first tick the timer disposes itself, restores the colour and clears Tag, which
        // re-enables simulated clicks.
        t.Tick += delegate(object obj, EventArgs ev)
        {
          Timer instance = obj as Timer;
          instance.Dispose();
          linkLabel.LinkColor = (Color)t.Tag;
          linkLabel.Tag = null;
        };
#pragma warning restore 168
        t.Interval = 300;
        t.Start();

        ((IButtonControl)linkLabel).PerformClick();
      }
    }
    //---------------------------------------------------------------------------
    public static bool DesignMode
    {
      get
      {
        // True when the executable path contains devenv.exe, compared in lower case.
        return (Application.ExecutablePath.ToLowerInvariant().IndexOf(
          @"devenv.exe") > -1);
      }
    }
    //-------------------------------------------------------------------------------------

    public static Rectangle CreateRectangle(System.Drawing.Point p1, System.Drawing.Point p2)
    {
      // The corners may come in any order: p1 (5, 8) and p2 (2, 10) give left 2, top 8, width 3,
      // height 2.
      int width = System.Math.Abs(p1.X - p2.X);
      int height = System.Math.Abs(p1.Y - p2.Y);
      int left = System.Math.Min(p1.X, p2.X);
      int top = System.Math.Min(p1.Y, p2.Y);

      return new Rectangle(left, top, width, height);
    }

    //-------------------------------------------------------------------------------------
    /// <summary>
    ///   Get the active textbox from the active control hierarchy.
    /// </summary>
    /// <param name="parent">
    ///.  Parent control from which to start searching.
    /// </param>
    /// <returns>
    ///.  If found, returns the active TextBox, null otherwise.
    /// </returns>
    public static TextBox GetActiveTextBox(Control parent)
    {
      ContainerControl container = parent as ContainerControl;
      if (container != null)
      {
        // The search recurses through nested containers' ActiveControl. A container with no active
        // control yields null, because null as TextBox is null.
        return GetActiveTextBox(container.ActiveControl);
      }

      return parent as TextBox;
    }
    //-------------------------------------------------------------------------------------
    /// <summary>
    ///   Make the given name compatible with a valid identifier name used in
    ///   resource file(s).
    /// </summary>
    /// <param name="str">
    ///.  String to make compatible.
    ///   
    ///   E.g. Identifiers cannot begin with numbers, but may contain them 
    ///   elsewhere. 
    /// </param>
    /// <returns>
    ///   Compatible string.
    /// </returns>        
    public static string MakeIdentifierResxCompatible(string str)
    {
      if (str != null && 0 < str.Length)
      {
        // Char.IsNumber also accepts non-ASCII numeric characters. "3D" becomes "_3D", while null
        // or empty input is returned unchanged.
        if (System.Char.IsNumber(str[0]))
        {
          str = "_" + str;
        }
      }
      return str;
    }
    //-------------------------------------------------------------------------------------
    /// <summary>
    ///   Compares two Versions with default format - Major.Minor.Build.Revission
    /// </summary>
    /// <param name="verA">First version</param>
    /// <param name="verB">Second version</param>
    /// <param name="count">Number of groups of numbers to compare. Must be 
    ///               from [1..3] interval.</param>
    /// <returns>
    ///   -1 if verA is less than verB, 1 if verA is larger than verB, otherwise 0
    /// </returns>        
    public static int CompareVersions(System.Version verA, System.Version verB, Int16 count)
    {
      if (count < 1 || count > 3)
      {
        throw new ArgumentOutOfRangeException("count", "The argument must be from [1..3] interval!");
      }

      // Version.ToString(count) throws when a version defines fewer than count components, so both
      // versions need at least count parts.
      String strVerA = verA.ToString(count);
      String strVerB = verB.ToString(count);
      int i;

      for (i = 0; i < 4-count; i++)
      {
        strVerA = strVerA + ".0";
        strVerB = strVerB + ".0";
      }

      System.Version newVerA = new System.Version(strVerA);
      System.Version newVerB = new System.Version(strVerB);

      if (newVerA < newVerB)
      {
        return -1;
      }
      else if (newVerB < newVerA)
      {
        return 1;
      }
      return 0;
    }
    //-------------------------------------------------------------------------------------
    /// <summary>
    ///   Returns the string matching parameters from the specified
    ///   resource manager, or if no resource manager is specified,
    ///   returns an empty string.
    /// </summary>
    /// <param name="mgr">
    ///.  The ResourceManager for retrieving the given resource string.
    /// </param>
    /// <param name="str">
    ///.  The resource string.
    /// </param>
    /// <returns>
    ///.  Localized string matching parameters, or an empty string.
    /// </returns>    
    public static string GetLocalizedString(System.Resources.ResourceManager mgr, string str)
    {
      if (mgr == null)
      {
        return "";
      }

      // The key gets the same leading-underscore rule used for resource names. GetString returns
      // null when the manager has no such key.
      str = MakeIdentifierResxCompatible(str);
      return mgr.GetString(str, System.Globalization.CultureInfo.CurrentCulture);
    }

    #endregion
  }

  /// <summary>
  /// Resolves each serialized type from its type and assembly names and substitutes object when
  /// that fails. This is how DeserializeObjectFromFile tolerates types that cannot be loaded.
  /// </summary>
  class MissingTypesBinder : SerializationBinder
  {
    public override Type BindToType(string assemblyName, string typeName)
    {
      // Type.GetType returns null rather than throwing when the assembly-qualified name cannot be
      // resolved.
      Type tyObject = Type.GetType(string.Format(System.Globalization.CultureInfo.InvariantCulture,
          "{0}, {1}", typeName, assemblyName));

      if (tyObject == null)
        tyObject = typeof(object);

      return tyObject;
    }
  }
}
