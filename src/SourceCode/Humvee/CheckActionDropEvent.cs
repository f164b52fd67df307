using System.Collections.Generic;

public delegate void CheckActionDropEvent(List<int> listIndexNode);
