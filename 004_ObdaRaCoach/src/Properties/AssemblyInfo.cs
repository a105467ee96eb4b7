/*
 * Assembly attributes the SDK does not generate from the project file. The program's own texts are
 * English; LanguageSelector offers this language first, and resources of other languages come from
 * satellite assemblies beside the program.
 */
using System.Resources;

[assembly: NeutralResourcesLanguage("en")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("ObdaRaCoach.Tests")]
