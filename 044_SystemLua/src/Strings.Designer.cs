namespace System.Lua
{
#pragma warning disable CA1062
#pragma warning disable CA1812
	/// <summary>
	///   Classe de ressource fortement typÃ©e destinÃ©e, entre autres, Ã  la consultation des chaÃ®nes localisÃ©es.
	/// </summary>
	// Cette classe a Ã©tÃ© gÃ©nÃ©rÃ©e automatiquement par la classe StronglyTypedResourceBuilder
	// via un outil comme ResGen ou Visual Studio.
	// Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis rÃ©exÃ©cutez ResGen
	// avec l'option /str ou recrÃ©ez votre projet VS.
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Strings
	{
		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Strings()
		{
		}

		/// <summary>
		///   Retourne l'instance ResourceManager en cache utilisÃ©e par cette classe.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("System.Lua.Strings", typeof(Strings).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		/// <summary>
		///   Remplace la propriÃ©tÃ© CurrentUICulture du thread actuel pour toutes les
		///   recherches de ressources utilisant cette classe de ressource fortement typÃ©e.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		/// <summary>
		///   Recherche une chaÃ®ne localisÃ©e semblable Ã  Could not parse chunk.
		/// </summary>
		internal static string CouldNotParseMessage
		{
			get
			{
				return ResourceManager.GetString("CouldNotParseMessage", resourceCulture);
			}
		}

		/// <summary>
		///   Recherche une chaÃ®ne localisÃ©e semblable Ã  Only field expression and field names allowed..
		/// </summary>
		internal static string OnlyFieldExpressionAndFieldNamesAllowed
		{
			get
			{
				return ResourceManager.GetString("OnlyFieldExpressionAndFieldNamesAllowed", resourceCulture);
			}
		}

		/// <summary>
		///   Recherche une chaÃ®ne localisÃ©e semblable Ã  No converter for target type..
		/// </summary>
		internal static string ValueTypeConverterMissing
		{
			get
			{
				return ResourceManager.GetString("ValueTypeConverterMissing", resourceCulture);
			}
		}

		/// <summary>
		///   Recherche une chaÃ®ne localisÃ©e semblable Ã  Value type mismatch.
		/// </summary>
		internal static string ValueTypeMismatchMessage
		{
			get
			{
				return ResourceManager.GetString("ValueTypeMismatchMessage", resourceCulture);
			}
		}

		/// <summary>
		///   Recherche une chaÃ®ne localisÃ©e semblable Ã  Target variable type mismatch.
		/// </summary>
		internal static string VariableTypeMismatchMessage
		{
			get
			{
				return ResourceManager.GetString("VariableTypeMismatchMessage", resourceCulture);
			}
		}
	}
#pragma warning restore CA1812
#pragma warning restore CA1062
}
