namespace ApiGenerator.Contracts.GenerationAttributes
{
	/// <summary>
	/// Members up to SOAP count from 0, so CmdletDirect is 0, CmdletRemote 1, REST 2 and SOAP 3.
	/// </summary>
	public enum ApiTarget
	{
		/// <summary>
		///		Generate in-module cmdlet directly calling a method located in the generating class
		/// </summary>
		CmdletDirect,

		/// <summary>
		///		Generate in-module cmdlet calling a Remote API, importing the return and re-outputting it via PowerShell apis
		/// </summary>
		CmdletRemote,

		/// <summary>
		///		Generate a REST endpoint that calls the method
		/// </summary>
		REST,

		/// <summary>
		///		Generate a WCF SOAP Endpoint that calls the method
		/// </summary>
		SOAP,

		/// <summary>
		/// An alias has the same value as the member it names, so Rest and REST are both 2.
		/// </summary>
		Rest = REST,
		/// <summary>
		/// PowerShell takes the value one past Api, which is 21, so it is 22. An enum may name a
		/// later member here as long as the references form no cycle.
		/// </summary>
		PowerShell = Api + 1,
		Powershell = PowerShell,
		/// <summary>
		/// Custom starts a new count at SOAP + 1, which is 4. Each member after it counts on by
		/// one, up to Api at 21, so inserting or reordering members here shifts every later value
		/// and PowerShell with them.
		/// </summary>
		Custom = SOAP + 1,
		Cmdlet,
		WebSvc,
		WebAPI,
		WcfService,
		WcfImplementation,
		Wcf,
		RestClient,
		PsProvider,
		PowershellDocumentation,
		PowershellCmdlet,
		PowerShellExcel,
		Library,
		HttpApi,
		Dot_Net_Core,
		Data,
		CSharpApi,
		Api,
		API = Api
	}
}
