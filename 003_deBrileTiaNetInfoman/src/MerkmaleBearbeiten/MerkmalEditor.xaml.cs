/*
 * A window lets the user browse and edit a list held by the view model vModel, with a search box,
 * a list view and two text inputs. The constructor subscribes two view-model events: scroll
 * requests scroll listView, and selection changes move keyboard focus into the first editable
 * input on the UI thread. GetServiceCommands supplies the window's service entries.
 * TutorialSearchEnterText types the start of the first item's Langtext into the search text on a
 * background task.
 */
using de.BrileTia;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.NetInfoman.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using ControlzEx;
using WPFMerkmal = de.BrileTia.Infoman.DBA.WPF.Merkmal;

namespace de.BrileTia.NetInfoman.MerkmaleBearbeiten
{
  [ApplicationModule(nameof(MerkmalEditor), "merkmaleBearbeiten")]
  [AboutButton]
  [SettingsButton]
  public partial class MerkmalEditor : NetInfomanWindow
  {
    /// <summary>
    /// Delegates to the main constructor with MERKMALTYPE.Eingang and database changes allowed.
    /// </summary>
    public MerkmalEditor() : this(MERKMALTYPE.Eingang, true)
    {
      
    }

    public MerkmalEditor(MERKMALTYPE type, bool allowDBChange)
    {
      InitializeComponent();

      vModel.MerkmalType = type;
      vModel.ScrollIntoViewRequest += VModel_ScrollIntoViewRequest;
      vModel.SelectedItemChanged += VModel_SelectedItemChanged;
      // The chosen list also sets MerkmalType; a type without its own list starts with the first one.
      vModel.DataBaseSettings = vModel.DataBaseSettingsList.FirstOrDefault(d => d.MerkmalListe == type) ?? vModel.DataBaseSettingsList.First();
      // One flag decides both whether the database settings start open and whether they may be
      // changed.
      vModel.DBSettingsOpen = allowDBChange;
      vModel.AllowDBChange = allowDBChange;
    }


    /// <summary>
    /// A new array is built on each call; the last entry toggles the visibility of loeschenButton.
    /// </summary>
    protected override IEnumerable<NetInfomanWindowServiceEntry> GetServiceCommands() => new NetInfomanWindowServiceEntry[]
    {
       MultiUseServiceEntries.LSImPoRtMerkmal(importControlGroup, import, importAdd, vModel),
       MultiUseServiceEntries.LSExPoRtMerkmal(export, export, vModel),
       MultiUseServiceEntries.LSAeNdErN(this, vModel),
       MultiUseServiceEntries.LSVnRsEt(this, vModel),
       new NetInfomanWindowServiceEntryToggleVisibility("LSLoEsChEn", null, loeschenButton, true),
    };


    private void FooterControl_CloseClicked(object sender, EventArgs e)
    {
      Close();
    }

    /// <summary>
    /// SelectAll für alle Textboxen, auf welche der Fokus setzt
    /// </summary>
    private void TextBox_GotFocus(object sender, RoutedEventArgs e)
    {
      if (sender is TextBox t)
        t.SelectAll();
    }


    void TutorialSearchEnterText()
    {
      var firstItem = vModel.Items.FirstOrDefault();
      if (firstItem == null)
        return;
      
      var word = firstItem.Langtext;
      if (word == null)
        return;

      Task.Run(() =>
      {
        vModel.SearchText = string.Empty;

        // Caps typing at three characters, so a Langtext of "AB" gives two iterations and an empty
        // one gives none.
        var iterations = 3;
        if(iterations > word.Length)
          iterations = word.Length;
        
        for (int i = 0; i < iterations; i++)
        {
          vModel.SearchText += word[i];
          // Blocking on the pool thread spaces the keystrokes 200 ms apart, so three characters
          // take about 0.6 s.
          Task.Delay(200).Wait();
        }
      });

    }

    private void VModel_ScrollIntoViewRequest(object sender, WPFMerkmal e) => listView.ScrollIntoView(e);


    private void VModel_SelectedItemChanged(object sender, SelectionChangedEventArgs<WPFMerkmal> e)
    {
      // Selection events may come from another thread, and focus must be set on the dispatcher
      // thread, so the call is marshalled with a synchronous Invoke.
      if (Dispatcher.CheckAccess())
        FocusEditField();
      else
        Dispatcher.Invoke(new Action(FocusEditField));
    }

    private void FocusEditField()
    {
      // Leaves focus in the search box so that typing a search which changes the selection is not
      // interrupted.
      if (search.IsKeyboardFocused)
        return;

      // Tries kurztextEingabe first, then langtexteingabe, and does nothing when neither is
      // enabled and writable.
      if (kurztextEingabe.IsEnabled && !kurztextEingabe.IsReadOnly)
        KeyboardNavigationEx.Focus(kurztextEingabe);
      else if (langtexteingabe.IsEnabled && !langtexteingabe.IsReadOnly)
        KeyboardNavigationEx.Focus(langtexteingabe);
    }
  }
}
