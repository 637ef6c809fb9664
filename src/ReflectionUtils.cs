/// <summary>
/// 反射类
/// </summary>
public class ReflectionUtils
{

}
