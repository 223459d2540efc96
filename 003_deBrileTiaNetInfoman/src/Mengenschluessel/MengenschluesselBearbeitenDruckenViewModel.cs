/*
 * Prints the quantity keys being edited through a report template. PrintCommand picks the keys
 * that have both short and long text, finds MENGENSCHLUESSEL.txt in the report folder named in the
 * ini file, and passes three callbacks to Report.Print. IPGetObject supplies each field's text
 * from the current key, IPNeedsNextPage counts pages and decides whether another page follows, and
 * IPNextDetail advances to the next key. The enumerator, page number and page flag are shared
 * between these callbacks and are reset before each print.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;

using de.BrileTia.Infoman.DBA.WPF;
using ReportEngine;

using LSCore = de.BrileTia.Core;
using LSDialogs = de.BrileTia.Metro.Dialogs;
using LSInfoman = de.BrileTia.Infoman;
using LSInfomanDBA = de.BrileTia.Infoman.DBA;
using LSUIDialogs = de.BrileTia.UI.Dialogs;

namespace de.BrileTia.NetInfoman.Mengenschluessel
{
	public class MengenschluesselBearbeitenDruckenViewModel : LSCore.UI.NotifyBase
	{
		private LSCore.UI.RelayICommand _PrintCommand;
		private MengenschluesselBearbeitenViewModel mbdvm;
		private IEnumerator<Schluessel> SchluesselListe;
		private int Seite;
		private bool MorePages = true;

		public MengenschluesselBearbeitenDruckenViewModel(MengenschluesselBearbeitenViewModel mengenschluesselBearbeitenViewModel)
		{
			mbdvm = mengenschluesselBearbeitenViewModel;
		}

		public Schluessel Current { get => SchluesselListe.Current; }

		public ICommand PrintCommand
		{
			get
			{
				if (_PrintCommand == null)
					_PrintCommand = new LSCore.UI.RelayICommand
						(
						p =>
                        {
							try
							{
								// Keys with a blank short or long text are left out of the
								// printout.
								SchluesselListe = mbdvm.Items.Where(s => !string.IsNullOrWhiteSpace(s.Kurztext) && !string.IsNullOrWhiteSpace(s.Langtext)).GetEnumerator();

								string path = App.StartParameter.IniFile.ReadValue("REPORTPFAD", "file");
								path = Path.GetDirectoryName(path);
								// A folder starting with a backslash has no drive, so the drive
								// before the first colon of the ini path is put in front. Example:
								// ini D:\App\net.ini with folder \Reports gives D:\Reports.
								if (path.StartsWith(@"\"))
									path = App.StartParameter.InitConfig.IniFile.Substring(0, App.StartParameter.InitConfig.IniFile.IndexOf(':')) + ":" + path;

								Seite = 0;
								MorePages = true;
								Report.Print(Path.Combine(path, "MENGENSCHLUESSEL.txt"), IPGetObject, IPNeedsNextPage, IPNextDetail);
							}
							catch (Exception ex)
							{
								LSDialogs.MetroMessageBox.Show(App.FindString("fehlerBeimDruck", ex.Message), App.FindString("fehler"));
							}
                        }
						);
				return _PrintCommand;
			}
		}

		/// <summary>
		/// Returns the text for a report field index, and null for indexes not listed. Fields taken
		/// from a key read Current, so they are valid only after IPNextDetail has moved onto a key.
		/// </summary>
		private string IPGetObject(int index, int decimals, int tsdpoint, int seite)
		{
			string Result = null;
			switch(index)
			{
				case (int)MenKeysDruckVars.MM_NO:
					Result = string.Empty;
					break;
				case (int)MenKeysDruckVars.MM_NUM:
					Result = ((LSInfoman.InfomanStructWrapper<LSInfomanDBA.SCHLUESSEL>)Current).Nummer.ToString();
					break;
				case (int)MenKeysDruckVars.MM_KURZ:
					Result = Current.Kurztext;
					break;
				case (int)MenKeysDruckVars.MM_LANG:
					Result = Current.Langtext;
					break;
				case (int)MenKeysDruckVars.MM_KALK:
					Result = string.Empty;
					break;
				case (int)MenKeysDruckVars.R_HTEXT:
					Result = App.FindString("mengenschluessel");
					break;
				case (int)MenKeysDruckVars.R_FTEXT:
					Result = string.Empty;
					break;
				case (int)MenKeysDruckVars.R_HTITEL:
					Result = App.FindString("mengenschluesselliste");
					break;
				case (int)MenKeysDruckVars.R_DATUM:
					Result = DateTime.Now.ToString("dd.MM.yyyy");
					break;
				case (int)MenKeysDruckVars.R_SEITE:
					Result = Seite.ToString();
					break;
				case (int)MenKeysDruckVars.R_NUMBER:
					Result = "Nr 1";
					break;
			}
			return Result;
		}

		/// <summary>
		/// The first call always requests a page; later calls request one only while Current is not
		/// null. Seite rises on every call and is what the page field prints.
		/// </summary>
		private bool IPNeedsNextPage()
		{
			Seite++;
			if (MorePages)
			{
				MorePages = false;
				return true;
			}
			else return SchluesselListe.Current != null;
		}
		/// <summary>
		/// Moves to the next printable key; a false result ends the detail rows.
		/// </summary>
		private bool IPNextDetail() => SchluesselListe.MoveNext();
	}
}
