public class ViewParam
{
}
