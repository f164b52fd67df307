public class OpenChestData
{
}
