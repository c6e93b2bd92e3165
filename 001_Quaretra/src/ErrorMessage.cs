/// <summary>
/// Formats an error code into a sample message line that ends with a newline.
/// </summary>
public static class ErrorMessage
{
    public static string GetErrorMessage(int code)
    {
        return string.Format("サンプルエラーメッセージ{0}\n", code);
    }
}
