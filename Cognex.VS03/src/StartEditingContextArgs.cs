/*
 * Event data pairing a triggerable editing context with its editor control. Both are required and
 * cannot change after construction.
 */
using System;
using System.Windows.Forms;

namespace Cognex.VS03 {
  public class StartEditingContextArgs : EventArgs {
    private readonly ITriggerableEditingContext _editingContext;
    private readonly Control _editor;

    public StartEditingContextArgs(ITriggerableEditingContext editingContext,
                                   Control editor) {
      // Either argument being null throws ArgumentNullException, with no parameter name given.
      if (editingContext == null) {
        throw new ArgumentNullException();
      }
      if (editor == null) {
        throw new ArgumentNullException();
      }
      _editingContext = editingContext;
      _editor = editor;
    }
    public ITriggerableEditingContext EditingContext {
      get { return _editingContext; }
    }

    public Control Editor {
      get { return _editor; }
    }
  }
}
