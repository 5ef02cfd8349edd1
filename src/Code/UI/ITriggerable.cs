// Something a Triggerable on the same object sets off (level end flag, collapsers, panels, cracks, explosives, avalanches, endless end markers).
public interface ITriggerable
{
	void PerformTriggeredAction();
}
