namespace RemoteAngelFleet.Resources
{
	using System.Reflection;
	using System.Resources;
	using System.Diagnostics;
	using System.Globalization;


	/// <summary>
	///   Classe di risorse fortemente tipizzata per la ricerca di stringhe localizzate e così via.
	/// </summary>
	// Questa classe è stata generata automaticamente dalla classe StronglyTypedResourceBuilder.
	// tramite uno strumento quale ResGen o Visual Studio.
	// Per aggiungere o rimuovere un membro, modificare il file con estensione ResX ed eseguire nuovamente ResGen
	// con l'opzione /str oppure ricompilare il progetto VS.
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	public class AppResources {
		
		private static global::System.Resources.ResourceManager resourceMan;
		
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal AppResources() {
		}
		
		/// <summary>
		///   Restituisce l'istanza della classe ResourceManager nella cache utilizzata da questa classe.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public static global::System.Resources.ResourceManager ResourceManager {
			get {
				if ((object.ReferenceEquals(resourceMan, null))) {
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("RemoteAngelFleet.Resources.Languages.AppResources", typeof(AppResources).GetTypeInfo().Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		/// <summary>
		///   Esegue l'override della proprietà CurrentUICulture del thread corrente per tutte le
		///   ricerche di risorse eseguite utilizzando questa classe di risorse fortemente tipizzata.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public static global::System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}

		public static string AppTitle {
			get {
				return ResourceManager.GetString("AppTitle", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Annulla.
		/// </summary>
		public static string CancelString {
			get {
				return ResourceManager.GetString("CancelString", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Il veicolo è in movimento dalle ore:.
		/// </summary>
		public static string ClusteriOSMovingLbl {
			get {
				return ResourceManager.GetString("ClusteriOSMovingLbl", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Il veicolo è fermo dalle ore:.
		/// </summary>
		public static string ClusteriOSStoppedLbl {
			get {
				return ResourceManager.GetString("ClusteriOSStoppedLbl", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Veicoli presenti nell&apos;area.
		/// </summary>
		public static string ClusteriOSTitle {
			get {
				return ResourceManager.GetString("ClusteriOSTitle", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Errore di comunicazione.
		/// </summary>
		public static string ComunicationErrorMsg {
			get {
				return ResourceManager.GetString("ComunicationErrorMsg", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Errore.
		/// </summary>
		public static string ComunicationErrorTitle {
			get {
				return ResourceManager.GetString("ComunicationErrorTitle", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Credito residuo.
		/// </summary>
		public static string CreditsBarTitle {
			get {
				return ResourceManager.GetString("CreditsBarTitle", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Credito Residuo.
		/// </summary>
		public static string CreditsLblNavigation {
			get {
				return ResourceManager.GetString("CreditsLblNavigation", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a dd/MM/yyyy.
		/// </summary>
		public static string DateFormat {
			get {
				return ResourceManager.GetString("DateFormat", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a dd/MM/yyyy - HH:mm.
		/// </summary>
		public static string DateTimeFormat {
			get {
				return ResourceManager.GetString("DateTimeFormat", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Disabilitato.
		/// </summary>
		public static string DisabledStr {
			get {
				return ResourceManager.GetString("DisabledStr", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Sei sicuro di disabilitare la protezione manutenzione?.
		/// </summary>
		public static string DisableMaintenanceConfirmationStr {
			get {
				return ResourceManager.GetString("DisableMaintenanceConfirmationStr", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Autista:.
		/// </summary>
		public static string DriverListItemLabel {
			get {
				return ResourceManager.GetString("DriverListItemLabel", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Abilitato.
		/// </summary>
		public static string EnabledStr {
			get {
				return ResourceManager.GetString("EnabledStr", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Sei sicuro di abilitare la protezione manutenzione?.
		/// </summary>
		public static string EnableMaintenanceConfirmationStr {
			get {
				return ResourceManager.GetString("EnableMaintenanceConfirmationStr", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Sei sicuro di disattivare il veicolo?.
		/// </summary>
		public static string EngineLockConfirmationStr {
			get {
				return ResourceManager.GetString("EngineLockConfirmationStr", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Disabilita avviamento motore.
		/// </summary>
		public static string EngineLockStr {
			get {
				return ResourceManager.GetString("EngineLockStr", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Sei sicuro di riattivare il veicolo?.
		/// </summary>
		public static string EngineUnlockConfirmationStr {
			get {
				return ResourceManager.GetString("EngineUnlockConfirmationStr", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Blocca veicolo.
		/// </summary>
		public static string EngLockVehiclesListTitleBar {
			get {
				return ResourceManager.GetString("EngLockVehiclesListTitleBar", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Home.
		/// </summary>
		public static string HomeBarTitle {
			get {
				return ResourceManager.GetString("HomeBarTitle", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Home.
		/// </summary>
		public static string HomeLblNavigation {
			get {
				return ResourceManager.GetString("HomeLblNavigation", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Id:.
		/// </summary>
		public static string IdListItemLabel {
			get {
				return ResourceManager.GetString("IdListItemLabel", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Intervallo:.
		/// </summary>
		public static string IntervalStr {
			get {
				return ResourceManager.GetString("IntervalStr", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a km.
		/// </summary>
		public static string KmListItemSuffix {
			get {
				return ResourceManager.GetString("KmListItemSuffix", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Targa:.
		/// </summary>
		public static string LicensePlateListItemLabel {
			get {
				return ResourceManager.GetString("LicensePlateListItemLabel", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Localizza su mappa.
		/// </summary>
		public static string LocalizzaLblNavigation {
			get {
				return ResourceManager.GetString("LocalizzaLblNavigation", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Fleet - Autenticazione.
		/// </summary>
		public static string LoginBarTitle {
			get {
				return ResourceManager.GetString("LoginBarTitle", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Esci.
		/// </summary>
		public static string LogoutLblNavigation {
			get {
				return ResourceManager.GetString("LogoutLblNavigation", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Mappa.
		/// </summary>
		public static string MapString {
			get {
				return ResourceManager.GetString("MapString", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Modello:.
		/// </summary>
		public static string ModelListItemLabel {
			get {
				return ResourceManager.GetString("ModelListItemLabel", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a non disponibile.
		/// </summary>
		public static string NoAddressFoundStr {
			get {
				return ResourceManager.GetString("NoAddressFoundStr", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Segnale GPS assente prima 24 ore.
		/// </summary>
		public static string NoGPSStr {
			get {
				return ResourceManager.GetString("NoGPSStr", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a OK.
		/// </summary>
		public static string OkString {
			get {
				return ResourceManager.GetString("OkString", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a In Movimento.
		/// </summary>
		public static string OnMovingStr {
			get {
				return ResourceManager.GetString("OnMovingStr", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a In Sosta.
		/// </summary>
		public static string OnStoppingStr {
			get {
				return ResourceManager.GetString("OnStoppingStr", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Protezione parcheggio veicoli.
		/// </summary>
		public static string ParkingProtectionListBarTitle {
			get {
				return ResourceManager.GetString("ParkingProtectionListBarTitle", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Protezione parcheggio.
		/// </summary>
		public static string ParkingProtectionStr {
			get {
				return ResourceManager.GetString("ParkingProtectionStr", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Privacy.
		/// </summary>
		public static string PrivacyStr {
			get {
				return ResourceManager.GetString("PrivacyStr", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Remote Angel Fleet.
		/// </summary>
		public static string RATitle {
			get {
				return ResourceManager.GetString("RATitle", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Registro Rifornimenti.
		/// </summary>
		public static string RefuelLblNavigation {
			get {
				return ResourceManager.GetString("RefuelLblNavigation", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Percorso veicolo.
		/// </summary>
		public static string ReportBarTitle {
			get {
				return ResourceManager.GetString("ReportBarTitle", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Percorso Veicolo.
		/// </summary>
		public static string ReportLblNavigation {
			get {
				return ResourceManager.GetString("ReportLblNavigation", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Seleziona veicolo per visualizzare il percorso.
		/// </summary>
		public static string ReportVehicleListTitleBar {
			get {
				return ResourceManager.GetString("ReportVehicleListTitleBar", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Ibrida.
		/// </summary>
		public static string SatString {
			get {
				return ResourceManager.GetString("SatString", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Inserisci la targa del veicolo da cercare....
		/// </summary>
		public static string SearchBarTip {
			get {
				return ResourceManager.GetString("SearchBarTip", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Seleziona l&apos;intervallo:.
		/// </summary>
		public static string SelectIntervalStr {
			get {
				return ResourceManager.GetString("SelectIntervalStr", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Assistenza.
		/// </summary>
		public static string ServiceStr {
			get {
				return ResourceManager.GetString("ServiceStr", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Assistenza veicoli.
		/// </summary>
		public static string ServiceVehiclesListTitleBar {
			get {
				return ResourceManager.GetString("ServiceVehiclesListTitleBar", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Errore di connessione, impossibile recuperare aggiornamenti live degli stati dei veicoli..
		/// </summary>
		public static string SignalRConnectionErrorStr {
			get {
				return ResourceManager.GetString("SignalRConnectionErrorStr", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a OFF.
		/// </summary>
		public static string TextOff {
			get {
				return ResourceManager.GetString("TextOff", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a ON.
		/// </summary>
		public static string TextOn {
			get {
				return ResourceManager.GetString("TextOn", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Localizza.
		/// </summary>
		public static string TrackingStr {
			get {
				return ResourceManager.GetString("TrackingStr", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Veicoli.
		/// </summary>
		public static string VehicleListLblNavigation {
			get {
				return ResourceManager.GetString("VehicleListLblNavigation", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Elenco veicoli.
		/// </summary>
		public static string VehiclesListBarTitle {
			get {
				return ResourceManager.GetString("VehiclesListBarTitle", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Elenco veicoli.
		/// </summary>
		public static string VehiclesListStr {
			get {
				return ResourceManager.GetString("VehiclesListStr", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Stato attuale:.
		/// </summary>
		public static string VehicleStatusStr {
			get {
				return ResourceManager.GetString("VehicleStatusStr", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Attenzione, l&apos;intervallo è maggiore di 60 giorni, la creazione della tratta potrebbe richiedere del tempo..
		/// </summary>
		public static string WarningIntervalMsg {
			get {
				return ResourceManager.GetString("WarningIntervalMsg", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Attenzione.
		/// </summary>
		public static string WarningTitle {
			get {
				return ResourceManager.GetString("WarningTitle", resourceCulture);
			}
		}
		
		/// <summary>
		///   Cerca una stringa localizzata simile a Username o Password Errati.
		/// </summary>
		public static string WrongLoginAlert {
			get {
				return ResourceManager.GetString("WrongLoginAlert", resourceCulture);
			}
		}

        public static string WrongLoginInstruction {
            get {
                return ResourceManager.GetString("WrongLoginInstruction", resourceCulture);
            }
        }
    }
}
