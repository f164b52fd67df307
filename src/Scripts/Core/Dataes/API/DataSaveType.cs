public enum DataSaveType
{
    LOCAL,
    FIREBASE
}
