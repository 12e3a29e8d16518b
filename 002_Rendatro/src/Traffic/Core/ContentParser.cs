/*
 * Base for frame parts that convert to and from text. Subclasses implement GetContent and
 * SetContent. The string cast and the + operators build on GetContent, so parts can be joined into
 * frame text. A null part casts to an empty string, and every + operator passes both sides through
 * Utils.StringEnsure.
 */
#region Using Directives

using System.Diagnostics;
using System.Linq;

#endregion

namespace Rendatro.Traffic.Core
{
  [DebuggerDisplay("{ToString()}")]
  public abstract class ContentParser
  {
    #region Abstract members

    /// <summary>
    /// Create content from this instance.
    /// </summary>
    /// <returns>Content from this instance.</returns>
    public abstract string GetContent();

    /// <summary>
    /// Set content in this instance.
    /// </summary>
    /// <param name="content">Content for set.</param>
    /// <returns><c>true</c> if set content is valid, otherwise <c>false</c>.</returns>
    protected internal abstract bool SetContent(string content);

    #endregion Abstract members

    #region Constructors

    protected internal ContentParser()
    {
    }

    protected internal ContentParser(string content)
    {
      // Calls the derived SetContent before the derived constructor's body runs; the bool result
      // is not kept.
      SetContent(content);
    }

    #endregion Constructors

    #region Operators

    public static explicit operator string(ContentParser content)
    {
      if (content == null)
        return string.Empty;

      return content.GetContent();
    }

    public static string operator +(string left, ContentParser right)
    {
      // Example: "x" + null part gives "x" plus the StringEnsure of an empty string.
      return Utils.StringEnsure(left) + Utils.StringEnsure((string)right);
    }

    public static string operator +(ContentParser left, string right)
    {
      return Utils.StringEnsure((string)left) + Utils.StringEnsure(right);
    }

    public static string operator +(ContentParser left, ContentParser right)
    {
      return Utils.StringEnsure((string)left) + Utils.StringEnsure((string)right);
    }

    #endregion Operators

    public override string ToString()
    {
      string buffer = string.Empty;
      // Any GetContent exception is swallowed, and a null result shows as an empty string.
      try { buffer = GetContent(); }
      catch { }

      if (buffer == null)
        buffer = string.Empty;

      return string.Format("{0}", buffer);
    }
  }
}
