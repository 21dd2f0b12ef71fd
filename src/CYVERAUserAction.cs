/// <summary>
/// Two values, CYVERA_LOGIN as 0 and CYVERA_REGISTER as 1, in declaration order.
/// </summary>
public enum CYVERAUserAction
{
    CYVERA_LOGIN = 0,
    CYVERA_REGISTER,
}
