/// <summary>
/// Step objects that GoStep can be given by name.
/// </summary>
public enum StepName
{
    Step13 = 13,
    Step14 = 14,
    Step15 = 15,
}
