/*
 * Declares the WPF application class, an empty subclass of Application.
 */
using System.Windows;

namespace de.BrileTia.Registrierung.Net45
{
	class App : Application
	{

	}
}
