namespace StringExtensions
{
  public static class StringExtension
  {
    /// <summary>
    /// The rightmost length characters: "0A3".Right(2) gives "A3". A shorter string comes back
    /// whole.
    /// </summary>
    public static string Right(this string value, int length)
    {
      return value.Length <= length ? value : value.Substring(value.Length - length);
    }
  }
}
