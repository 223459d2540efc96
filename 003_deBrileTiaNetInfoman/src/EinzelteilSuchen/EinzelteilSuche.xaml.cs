/*
 * Search window for Einzelteil records. Return runs the view model's search command, and selecting
 * an entry in the list enables OK and exposes it as SelectedItem. OK or Cancel set DialogResult
 * when the window is shown modally and otherwise just close it. The display limit and search text
 * are saved with the window state and put back into the view model when that state loads. On
 * close, the view model's databases are released on a background task.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Threading.Tasks;

using de.BrileTia.Core;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using de.BrileTia.NetInfoman.Controls;
using de.BrileTia.UI.SaveWindowState;

namespace de.BrileTia.NetInfoman.EinzelteilSuchen
{
  [ApplicationModule("EinzelteilSuche", "einzelteilSuche")]
  [AboutButton] 
  [SettingsButton]
  public partial class EinzelteilSuche : NetInfomanWindow
  {
    /// <summary>
    /// Carried in StateObject.Additional; any other object found there on load is ignored.
    /// </summary>
    [Serializable]
    class Settings
    {
      public int? AnzeigeLimit;
      public string SuchText;
    }
    
    public EinzelteilSuche()
    {
      InitializeComponent();
      var sws = SaveWindowStates.GetSaveWindowStates(this, true);
      sws.AdditionalDataLoadedEvent += Sws_AdditionalDataLoaded;
      sws.PreviewSaveEvent += Sws_PreviewSaveEvent;
    }

    /// <summary>
    /// Null when nothing is selected or when the selected object is not an Einzelteil.
    /// </summary>
    public Einzelteil SelectedItem => listView.SelectedItem as Einzelteil;

    private void cancel_Click(object sender, RoutedEventArgs e)
    {
      // Opened as the module's main window (not modal) there is no DialogResult to set.
      if (ComponentDispatcher.IsThreadModal) DialogResult = false; else Close();
    }

    private void listView_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      ok.IsEnabled = listView.SelectedItem != null;
    }

    private void NetInfomanWindow_Closed(object sender, EventArgs e)
    {
      // DB sind noch zugeriffen und können nicht ordentlich entfernt werden also machen wir es Asynchron
      Task.Run(() => vModel.DBs.RemoveAllData());
    }

    private void NetInfomanWindow_KeyUp(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Return)
        vModel.SearchCommand.ExecuteIfEnabled();
    }

    private void ok_Click(object sender, RoutedEventArgs e)
    {
      if (ComponentDispatcher.IsThreadModal) DialogResult = true; else Close();
    }

    private void Sws_AdditionalDataLoaded(object sender, object e)
    {
      // If nothing was saved, or the payload is of another type, the view model keeps its current
      // values.
      if (!(e is Settings settings))
        return;
      vModel.AnzeigeLimit = settings.AnzeigeLimit;
      vModel.SuchText = settings.SuchText;
    }

    private void Sws_PreviewSaveEvent(SaveWindowStates source, LSGenericEventArgs<StateObject> e)
    {
      // Each save replaces the payload with the view model's current limit and search text.
      e.Value.Additional = new Settings {AnzeigeLimit = vModel.AnzeigeLimit, SuchText = vModel.SuchText};
    }
  }
}
