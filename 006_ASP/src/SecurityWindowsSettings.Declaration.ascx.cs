/// <summary>
/// Contains configuration for a windows role provider.
/// Used in the initalization screen of the Server Manager's application.
/// </summary>
public partial class Modules_Security_Wizard_SecurityWindowsSettings : ModulesBase
{
}
