/*
 * Empty abstract base class, marked obsolete, for the page model component services.
 */
namespace LANBERO.UI.Templates.Services;

[Obsolete("Use ModelView Pagemodel or derived classes")]
#pragma warning disable CS0618 // Type or member is obsolete
 public abstract class PageModelComponentService
#pragma warning restore CS0618 // Type or member is obsolete
{
}
