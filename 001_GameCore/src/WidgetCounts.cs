/*
 * The counts that widgets show, told apart by type: a widget updates on the counts of its picked type.
 */
public class LivesWidget : WidgetCount
{
}

public class CoinWidget : WidgetCount
{
}

public class VPWidget : WidgetCount
{
}
