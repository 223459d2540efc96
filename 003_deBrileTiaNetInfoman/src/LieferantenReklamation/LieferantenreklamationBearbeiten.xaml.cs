using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using de.BrileTia.Core.UI;
using de.BrileTia.Infoman;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using de.BrileTia.Metro.Dialogs;
using de.BrileTia.NetInfoman.Controls;
using de.BrileTia.NetInfoman.Dialogs;
using de.BrileTia.UI.Dialogs;

namespace de.BrileTia.NetInfoman.LieferantenReklamation
{
	public class LieferantenReklamationZusatzinfoViewModel : NotifyBase
	{
		public LieferantenReklamationZusatzinfoViewModel(LieferantenreklamationBearbeitenViewModel lieferantenreklamationBearbeitenViewModel)
		{
			this.lieferantenreklamationBearbeitenViewModel = lieferantenreklamationBearbeitenViewModel;
			this.lieferantenreklamationBearbeitenViewModel.PropertyChanged += this.LieferantenreklamationBearbeitenViewModel_PropertyChanged;
		}

		private void LieferantenreklamationBearbeitenViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Filiale")
			{
				this.RaisePropertyChanged("BearbeitungsFiliale");
			}
		}

		private void PaketDiensteLaden()
		{
			this._Paketdienste = new ObservableCollection<Paketdienst>();
			new Task(delegate()
			{
				try
				{
					List<Tuple<PAKETDIENST, int>> list = Paketdba.AlleLesen();
					ObservableCollection<Paketdienst> observableCollection = new ObservableCollection<Paketdienst>();
					foreach (Tuple<PAKETDIENST, int> tuple in list)
					{
						observableCollection.Add(new Paketdienst(tuple.Item1, tuple.Item2));
					}
					this.Paketdienste = observableCollection;
				}
				catch (Exception ex)
				{
					MetroMessageBox.Show(ex.Message, App.FindString("fehler"), MetroMessageBoxButton.OK, null, WindowStartupLocation.CenterOwner, true, false, null, null, null, null, null, null);
				}
			}).Start();
		}

		public string BearbeitungsFiliale
		{
			get
			{
				return "F" + this.lieferantenreklamationBearbeitenViewModel.Filiale.ToString("000");
			}
		}

		public ICommand PaketdienstBearbeiten
		{
			get
			{
				return this._PaketdienstBearbeiten ?? (this._PaketdienstBearbeiten = new RelayICommand((object p) => this.SelectedPaketdienst != null, delegate(object p)
				{
					PaketDienstErstellenBearbeiten paketDienstErstellenBearbeiten = new PaketDienstErstellenBearbeiten();
					paketDienstErstellenBearbeiten.Paketdienst = this.SelectedPaketdienst.GetGenericBaseObject();
					bool? flag = paketDienstErstellenBearbeiten.ShowDialog();
					if (flag.GetValueOrDefault() == true)
					{
						try
						{
							if (!Paketdba.SchreibeRecord(this.SelectedPaketdienst.Nummer, paketDienstErstellenBearbeiten.Paketdienst))
							{
								throw new InfomanException(App.FindString("derEintragKannNichtGeupdatetWerden"));
							}
							this.SelectedPaketdienst.SetBaseObject(paketDienstErstellenBearbeiten.Paketdienst);
						}
						catch (Exception ex)
						{
							MetroMessageBox.Show(ex.Message, App.FindString("fehler"), MetroMessageBoxButton.OK, null, WindowStartupLocation.CenterOwner, true, false, null, null, null, null, null, null);
						}
					}
				}, null));
			}
		}

		public ObservableCollection<Paketdienst> Paketdienste
		{
			get
			{
				if (this._Paketdienste == null && Paketdba.DatabaseIsInitialized())
				{
					this.PaketDiensteLaden();
				}
				return this._Paketdienste;
			}
			set
			{
				this._Paketdienste = value;
				this.RaisePropertyChanged("Paketdienste");
			}
		}

		public ICommand PaketdienstLoeschen
		{
			get
			{
				return this._PaketdienstLoeschen ?? (this._PaketdienstLoeschen = new RelayICommand((object p) => this.SelectedPaketdienst != null, delegate(object p)
				{
					if (MetroMessageBox.Show(App.FindString("eintragWirklichLoeschen"), App.FindString("loeschenFragezeichen"), MessageBoxButton.YesNo, null, WindowStartupLocation.CenterOwner, true, false, null, null, null, null, null, null) == MessageBoxResult.Yes)
					{
						try
						{
							if (!Paketdba.Loeschen(this.SelectedPaketdienst.Nummer))
							{
								throw new InfomanException(App.FindString("paktdienstKannNichtGeloeschtWerden"));
							}
							this.Paketdienste.Remove(this.SelectedPaketdienst);
						}
						catch (Exception ex)
						{
							MetroMessageBox.Show(ex.Message, App.FindString("fehler"), MetroMessageBoxButton.OK, null, WindowStartupLocation.CenterOwner, true, false, null, null, null, null, null, null);
						}
					}
				}, null));
			}
		}

		public ICommand PaketdienstNeu
		{
			get
			{
				return this._PaketdienstNeu ?? (this._PaketdienstNeu = new RelayICommand(delegate(object p)
				{
					PaketDienstErstellenBearbeiten paketDienstErstellenBearbeiten = new PaketDienstErstellenBearbeiten();
					bool? flag = paketDienstErstellenBearbeiten.ShowDialog();
					if (flag.GetValueOrDefault() == true)
					{
						try
						{
							int num = Paketdba.LeerenPaketdienstErmitteln();
							if (num < 0)
							{
								throw new InfomanException(App.FindString("keineFreinenEintraege"));
							}
							Paketdienst paketdienst = new Paketdienst(paketDienstErstellenBearbeiten.Paketdienst, num);
							paketdienst.IstBenutzt = true;
							if (!Paketdba.SchreibeRecord(paketdienst.Nummer, paketdienst.GetGenericBaseObject()))
							{
								throw new InfomanException(App.FindString("derEintagKannNichtGespeichertWerden"));
							}
							this.Paketdienste.Add(paketdienst);
						}
						catch (Exception ex)
						{
							MetroMessageBox.Show(ex.Message, App.FindString("fehler"), MetroMessageBoxButton.OK, null, WindowStartupLocation.CenterOwner, true, false, null, null, null, null, null, null);
						}
					}
				}, null));
			}
		}

		public string ReparaturFiliale
		{
			get
			{
				return this._ReparaturFiliale ?? (this._ReparaturFiliale = "F" + (App.StartParameter.IniFile.ReadValue("EIGNER", "reparatur_filiale") ?? "").PadLeft(3, '0'));
			}
		}

		public string RetourenFiliale
		{
			get
			{
				return this._RetourenFiliale ?? (this._RetourenFiliale = "F" + (App.StartParameter.IniFile.ReadValue("EIGNER", "rekla_filiale") ?? "").PadLeft(3, '0'));
			}
		}

		public Paketdienst SelectedPaketdienst
		{
			get
			{
				return this._SelectedPaketdienst;
			}
			set
			{
				this._SelectedPaketdienst = value;
				this.RaisePropertyChanged("SelectedPaketdienst");
			}
		}

		public bool UmlagerungErfassen
		{
			get
			{
				return this._UmlagerungErfassen ?? (this._UmlagerungErfassen = new bool?(App.StartParameter.IniFile.ReadValue("BERECHNUNGEN", "umlaerfassung") == "1")).Value;
			}
		}

		private RelayICommand _PaketdienstBearbeiten;

		private ObservableCollection<Paketdienst> _Paketdienste;

		private RelayICommand _PaketdienstLoeschen;

		private RelayICommand _PaketdienstNeu;

		private string _ReparaturFiliale;

		private string _RetourenFiliale;

		private Paketdienst _SelectedPaketdienst;

		private bool? _UmlagerungErfassen;

		private LieferantenreklamationBearbeitenViewModel lieferantenreklamationBearbeitenViewModel;
	}

	public class FilialeMitarbeiterDatumFilter : NotifyBase
	{
		public FilialeMitarbeiterDatumFilter(string bezeichnung, string filialenPropertyName, string mitarbeiterPropertyName, string datumPropertyName)
		{
			this.Bezeichnung = bezeichnung;
			this.FilialenPropertyInfo = typeof(LiefRekla).GetProperty(filialenPropertyName);
			this.MitarbeiterPropertyInfo = typeof(LiefRekla).GetProperty(mitarbeiterPropertyName);
			this.DatumPropertyInfo = typeof(LiefRekla).GetProperty(datumPropertyName);
		}

		public string Bezeichnung
		{
			get
			{
				return this._Bezeichnung;
			}
			set
			{
				this._Bezeichnung = value;
				this.RaisePropertyChanged("Bezeichnung");
			}
		}

		public ICommand QuickDateSelectCommand
		{
			get
			{
				return this._QuickDateSelectCommand ?? (this._QuickDateSelectCommand = new RelayICommand(delegate(object p)
				{
					DateTime minValue = Datum.MinValue;
					DateTime maxValue = Datum.MaxValue;
					if (p == null)
					{
						maxValue = this.SelectedEndDate;
					}
					else
					{
						minValue = this.SelectedStartDate;
					}
					QuickDateSelect quickDateSelect = new QuickDateSelect(minValue, maxValue);
					bool? flag = quickDateSelect.ShowDialog();
					if (flag.GetValueOrDefault() == true)
					{
						if (p == null)
						{
							this.SelectedStartDate = quickDateSelect.SelectedDate;
						}
						else
						{
							this.SelectedEndDate = quickDateSelect.SelectedDate;
						}
					}
				}, null));
			}
		}

		public DateTime SelectedEndDate
		{
			get
			{
				if (this._SelectedEndDate == null)
				{
					this._SelectedEndDate = new DateTime?(Datum.MaxValue);
				}
				DateTime? selectedEndDate = this._SelectedEndDate;
				if (selectedEndDate == null)
				{
					return default(DateTime);
				}
				return selectedEndDate.GetValueOrDefault();
			}
			set
			{
				this._SelectedEndDate = new DateTime?(value);
				this.RaisePropertyChanged("SelectedEndDate");
			}
		}

		public int SelectedFiliale
		{
			get
			{
				return this._SelectedFiliale;
			}
			set
			{
				this._SelectedFiliale = value;
				this.RaisePropertyChanged("SelectedFiliale");
			}
		}

		public int SelectedMitarbeiter
		{
			get
			{
				return this._SelectedMitarbeiter;
			}
			set
			{
				this._SelectedMitarbeiter = value;
				this.RaisePropertyChanged("SelectedMitarbeiter");
			}
		}

		public DateTime SelectedStartDate
		{
			get
			{
				if (this._SelectedStartDate == null)
				{
					this._SelectedStartDate = new DateTime?(Datum.MinValue);
				}
				DateTime? selectedStartDate = this._SelectedStartDate;
				if (selectedStartDate == null)
				{
					return default(DateTime);
				}
				return selectedStartDate.GetValueOrDefault();
			}
			set
			{
				this._SelectedStartDate = new DateTime?(value);
				this.RaisePropertyChanged("SelectedStartDate");
			}
		}

		public void Clear()
		{
			this.SelectedStartDate = Datum.MinValue;
			this.SelectedEndDate = Datum.MaxValue;
			this.SelectedFiliale = 0;
			this.SelectedMitarbeiter = 0;
		}

		public bool MatchesFilter(LiefRekla rekla)
		{
			bool flag = true;
			if (this.SelectedMitarbeiter != 0)
			{
				flag = (flag && this.SelectedMitarbeiter == (int)Convert.ChangeType(this.MitarbeiterPropertyInfo.GetValue(rekla), typeof(int)));
			}
			if (this.SelectedFiliale != 0)
			{
				flag = (flag && this.SelectedFiliale == (int)Convert.ChangeType(this.FilialenPropertyInfo.GetValue(rekla), typeof(int)));
			}
			DateTime dateTime = (DateTime)this.DatumPropertyInfo.GetValue(rekla);
			flag = (flag && this.SelectedStartDate <= dateTime && dateTime.Date <= this.SelectedEndDate);
			return flag;
		}

		private string _Bezeichnung;

		private RelayICommand _QuickDateSelectCommand;

		private DateTime? _SelectedEndDate;

		private int _SelectedFiliale;

		private int _SelectedMitarbeiter;

		private DateTime? _SelectedStartDate;

		private PropertyInfo DatumPropertyInfo;

		private PropertyInfo FilialenPropertyInfo;

		private PropertyInfo MitarbeiterPropertyInfo;
	}

	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class FilterResetThisPropertyAttribute : Attribute
	{
		public FilterResetThisPropertyAttribute()
		{
		}

		public FilterResetThisPropertyAttribute(object defaultValue = null)
		{
			this.DefaultValue = defaultValue;
		}

		public object DefaultValue { get; private set; }

		public static object GetDefaultValue(PropertyInfo info)
		{
			FilterResetThisPropertyAttribute filterResetThisPropertyAttribute = (FilterResetThisPropertyAttribute)Attribute.GetCustomAttribute(info, typeof(FilterResetThisPropertyAttribute));
			if (filterResetThisPropertyAttribute != null)
			{
				return filterResetThisPropertyAttribute.DefaultValue;
			}
			return null;
		}
	}

	/// <summary>
	/// Interaktionslogik für LieferantenreklamationBearbeiten.xaml
	/// </summary>
	[ApplicationModule("LieferantenreklamationBearbeiten", "lieferantenreklamation")]
	[AboutButton]
	[SettingsButton]
	public partial class LieferantenreklamationBearbeiten : NetInfomanWindow
	{
		public LieferantenreklamationBearbeiten()
		{
			this.InitializeComponent();
		}

		private void filterExpander_Expanded(object sender, RoutedEventArgs e)
		{
			this.UpdateFilterListViewColoums();
		}

		private void FooterControl_CloseClicked(object sender, EventArgs e)
		{
			base.Close();
		}

		private void MetroWindow_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			this.UpdateFilterListViewColoums();
		}

		private void UpdateFilterListViewColoums()
		{
			GridView gridView = this.filterListView.View as GridView;
			gridView.Columns[0].Width = double.NaN;
			double num = this.filterExpander.ActualWidth - gridView.Columns[0].ActualWidth - 20.0;
			double num2 = Math.Floor(num / (double)(gridView.Columns.Count - 1));
			if (num2 < 50.0)
			{
				num2 = 50.0;
			}
			for (int i = 1; i < gridView.Columns.Count; i++)
			{
				gridView.Columns[i].Width = num2;
			}
		}
	}
}
