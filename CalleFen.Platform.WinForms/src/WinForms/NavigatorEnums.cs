using System;
using DvInterop = CalleFen.Platform.WinForms.DvInterop;

namespace CalleFen.Platform.CardHost
{
    /// <summary>
    /// Defines flags controlling action host behavior.
    /// </summary>
    [Flags]
    public enum ActionFlags
    {
        /// <summary>
        /// No flags are specified.
        /// </summary>
        None = 0,

        /// <summary>
        /// Continue action.
        /// </summary>
        ContinueAction = 1,

        /// <summary>
        /// Data were changed by the script and should be saved to database.
        /// </summary>
        CommittedData = 2,

        /// <summary>
        /// The card windows should not process shortcuts and other messages.
        /// </summary>
        NoShortcuts = 0x0100,

        /// <summary>
        /// The card in which the script is running will be closed when the script ends.
        /// </summary>
        HideFrame = 0x0400,

        /// <summary>
        /// The card frame's status bar should be hidden.
        /// </summary>
        HideStatusBar = 0x4000,

        /// <summary>
        /// Let the host go on as it does by default (the name the card-host callers use).
        /// </summary>
        DoDefault = ContinueAction,

        /// <summary>
        /// Save the data (the name the card-host callers use).
        /// </summary>
        Save = CommittedData,
    }

    /// <summary>
    /// Defines flags controlling card frame creation and activation.
    /// </summary>
    [Flags]
    public enum ActivateFlags
    {
        /// <summary>
        /// No flags are specified.
        /// </summary>
        None = 0,

        /// <summary>
        /// The card will be shown as modal.
        /// </summary>
        ModalWindow = 0x1,

        /// <summary>
        /// The card with the task in the system folder 
        /// will be activated as corresponding to the folder being refreshed.
        /// </summary>
        FolderPanel = 0x02,

        /// <summary>
        /// Create new card.
        /// </summary>
        New = 0x04,

        /// <summary>
        /// Create a card based on a template.
        /// </summary>
        NewFromTemplate = 0x08,

        /// <summary>
        /// The card is activated via a system shortcut.
        /// </summary>
        ByShortcut = 0x10,

        /// <summary>
        /// The card is activated via a URL.
        /// </summary>
        ByUrl = 0x20,

        /// <summary>
        /// The card can only be viewed and cannot be modified.
        /// </summary>
        ReadOnly = 0x40,

        /// <summary>
        /// The createnew property will not be generated.
        /// </summary>
        NoCreateNew = 0x80,

        /// <summary>
        /// Bit 0x2 of the native flags' low byte, set apart from the shifted flags above.
        /// </summary>
        ShowSplash = 0x01000000,

        /// <summary>
        /// The same native bit under the name the WPF card uses.
        /// </summary>
        CardMode = ShowSplash,
    }

    /// <summary>
    /// Defines flags to manage behaviour and appearance 
    /// of a message box displayed by a card frame.
    /// </summary>
    [Flags]
    public enum MessageButtons
    {
        /// <summary>
        /// Display the OK button.
        /// </summary>
        Ok = 0,

        /// <summary>
        /// Display the OK and Cancel buttons.
        /// </summary>
        OkCancel = 0x1,

        /// <summary>
        /// Display the Abort, Retry, and Ignore buttons.
        /// </summary>
        AbortRetryIgnore = 0x2,

        /// <summary>
        /// Display the Yes, No, and Cancel buttons.
        /// </summary>
        YesNoCancel = 0x3,

        /// <summary>
        /// Display the Yes and No buttons.
        /// </summary>
        YesNo = 0x4,

        /// <summary>
        /// Display the Retry and Cancel buttons.
        /// </summary>
        RetryCancel = 0x5,

        /// <summary>
        /// Display the Cancel, Try Again, and Continue buttons.
        /// </summary>
        CancelTryContinue = 0x6,

        /// <summary>
        /// The first button is the default button.
        /// </summary>
        DefButton1 = 0,

        /// <summary>
        /// The second button is the default button.
        /// </summary>
        DefButton2 = 0x0100,

        /// <summary>
        /// The third button is the default button.
        /// </summary>
        DefButton3 = 0x0200,

        /// <summary>
        /// The low bits that select the button set.
        /// </summary>
        TypeMask = 0x0F,

        /// <summary>
        /// The Yes and No buttons with No as the default button.
        /// </summary>
        DefaultNo = YesNo | DefButton2,

        // The spellings the callers also use.
        OK = Ok,
        OKCancel = OkCancel,
        YESNO = YesNo,
    }

    /// <summary>
    /// Defines results that can be returned by the 
    /// <see cref="CardFrame.ShowMessage"/> method.
    /// </summary>
    public enum MessageResult
    {
        /// <summary>
        /// Message box was closed by the user.
        /// </summary>
        None = 0,

        /// <summary>
        /// The Ok button was clicked.
        /// </summary>
        Ok = 1,

        /// <summary>
        /// The Cancel button was clicked.
        /// </summary>
        Cancel = 2,

        /// <summary>
        /// The Abort button was clicked.
        /// </summary>
        Abort = 3,

        /// <summary>
        /// The Retry button was clicked.
        /// </summary>
        Retry = 4,

        /// <summary>
        /// The Ignore button was clicked.
        /// </summary>
        Ignore = 5,

        /// <summary>
        /// The Yes button was clicked.
        /// </summary>
        Yes = 6,

        /// <summary>
        /// The No button was clicked.
        /// </summary>
        No = 7,

        /// <summary>
        /// The Try Again button was clicked.
        /// </summary>
        TryAgain = 10,

        /// <summary>
        /// The Continue button was clicked.
        /// </summary>
        Continue = 11,

        OK = Ok,
    }

    /// <summary>
    /// Defines the icon that appears in a message box displayed by the card frame.
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// Error icon.
        /// </summary>
        Error = 0x1,

        /// <summary>
        /// Question icon.
        /// </summary>
        Question = 0x2,

        /// <summary>
        /// Warning icon.
        /// </summary>
        Warning = 0x3,

        /// <summary>
        /// Information icon.
        /// </summary>
        Information = 0x4,

        // The names the callers also use for the same icons.
        Info = Information,
        Exclamation = Warning,
        Confirmation = Question,
    }

    /// <summary>
    /// Unlike the flag enums above, these values are exclusive; only one mode applies at a time.
    /// </summary>
    public enum ActivateMode
    {
        /// <summary>
        /// The interaction is not defined.
        /// </summary>
        None = 0,

        /// <summary>
        /// The card is to be displayed in the edit mode.
        /// </summary>
        Edit = 1,

        /// <summary>
        /// The card is to be displayed in the read mode.
        /// </summary>
        ReadOnly = 2,

        /// <summary>
        /// The card is to be displayed for viewing.
        /// </summary>
        Preview = 3,

        /// <summary>
        /// The card is to be displayed to specify the link.
        /// </summary>
        Select = 4,

        /// <summary>
        /// The card is to be displayed for printing.
        /// </summary>
        Print = 5,
    }
}
