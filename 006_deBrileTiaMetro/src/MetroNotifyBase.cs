/*
 * Base for view models that show MahApps dialogs. A view model can link to a Parent; it then
 * inherits the dialog coordinator up that chain and shows dialogs against the topmost view model
 * as context. ShowMessageAsync turns MessageBoxButton choices into MahApps styles and results.
 * When the coordinator throws InvalidOperationException, it falls back to a separate
 * MetroMessageBox window. ShowProgressAsync passes straight through to the coordinator.
 */
#region

using de.BrileTia.Core.Threading;
using de.BrileTia.Core.UI;
using de.BrileTia.Metro.Dialogs;
using MahApps.Metro;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

#endregion

namespace de.BrileTia.Metro
{
    public class MetroNotifyBase : NotifyBase
    {
        private static bool? _IsInDesignMode;

        private IDialogCoordinator _DialogCoordinator;

        public IDialogCoordinator DialogCoordinator
        {
            get
            {
                // Resolved once and cached, so later Parent changes do not affect a coordinator
                // that has already been read; without a parent the MahApps singleton is used.
                if (_DialogCoordinator == null)
                {
                    if (Parent != null)
                    {
                        this._DialogCoordinator = Parent.DialogCoordinator;
                    }
                    else
                    {
                        this._DialogCoordinator = MahApps.Metro.Controls.Dialogs.DialogCoordinator.Instance;
                    }
                }
                return this._DialogCoordinator;
            }
            set
            {
                this._DialogCoordinator = value;
            }
        }

        public MetroNotifyBase Parent { get; set; }

        public object ShowDialogContext
        {
            get
            {
                // Recurses to the topmost parent, so every view model in a chain shows dialogs
                // against the same root object.
                if (Parent != null)
                {
                    return Parent.ShowDialogContext;
                }
                return this;
            }
        }

        protected static bool IsInDesignMode
        {
            get
            {
                // Computed once and shared by all instances; a fresh DependencyObject is used only
                // to query design mode.
                if (!_IsInDesignMode.HasValue)
                {
                    _IsInDesignMode = DesignerProperties.GetIsInDesignMode(new DependencyObject());
                }
                return _IsInDesignMode.Value;
            }
        }

        public virtual async Task<MessageBoxResult> ShowMessageAsync(string message, string title, MessageBoxButton buttons = MessageBoxButton.OK, MetroDialogSettings settings = null,bool resolveResouces=true)
        {

            if (IsInDesignMode)
            {
                // In the designer, Cancel comes back at once and no dialog is attempted.
                return MessageBoxResult.Cancel;
            }


            if(buttons==MessageBoxButton.YesNoCancel)
            {
                throw new NotSupportedException("YesNoCancel is not Supported");
            }

            MessageDialogStyle style = MessageDialogStyle.Affirmative;

            if (settings ==null)
            {
                settings = new MetroDialogSettings();
            }


            // These labels are written into the caller's settings object, so a MetroDialogSettings
            // passed in is changed by this call.
            if (resolveResouces)
            {

                settings.AffirmativeButtonText = MetroStringReporter.TryFindResourceString(MetroString.Ok);
                settings.NegativeButtonText = MetroStringReporter.TryFindResourceString(MetroString.Cancel);

            }

            // OK gives a single affirmative button, and OKCancel an affirmative and negative pair
            // with OK and Cancel labels. YesNo gives the same pair relabelled Yes and No.
            if (buttons == MessageBoxButton.YesNo)
            {
                style = MessageDialogStyle.AffirmativeAndNegative;

                if (resolveResouces)
                {

                    settings.AffirmativeButtonText = MetroStringReporter.TryFindResourceString(MetroString.Yes);
                    settings.NegativeButtonText = MetroStringReporter.TryFindResourceString(MetroString.No);
                }

            }
            else
            {
                if (buttons == MessageBoxButton.OKCancel)
                {
                    style = MessageDialogStyle.AffirmativeAndNegative;
                }

            }


            MessageDialogResult res;
            try
            {


                res = await DialogCoordinator.ShowMessageAsync(this.ShowDialogContext, title, message, style, settings);
            }
            catch (InvalidOperationException ex)
            {
                // The fallback runs the blocking MetroMessageBox on an STA thread and returns its
                // result as is, without the mapping below.
                Trace.TraceWarning("Can not use DialogCoordinator! Using MetroMessageBox. " + ex.Message);

                var msgresult = await TaskHelper.ExecuteInSTAThread(() => 
                {
                    return MetroMessageBox.Show(message, title, buttons, MessageBoxImage.None, WindowStartupLocation.CenterOwner, true);
                });
                return msgresult;
           
            }

            if (buttons == MessageBoxButton.YesNo)
            {
                // For YesNo an affirmative answer becomes Yes and anything else No; for the other
                // choices affirmative becomes OK and anything else Cancel.
                return res == MessageDialogResult.Affirmative ? MessageBoxResult.Yes : MessageBoxResult.No;
                
            }
            return res == MessageDialogResult.Affirmative ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        
        }


        public virtual async Task<ProgressDialogController> ShowProgressAsync(string message,string title,bool isCancelable=false,MetroDialogSettings settings=null)
        {

           return await DialogCoordinator.ShowProgressAsync(this.ShowDialogContext, title, message,isCancelable,settings);
            
        }
    }
}
