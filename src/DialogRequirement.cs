/// <summary>
/// Wraps a yes/no condition for tasks and statements; a null condition counts as met, so
/// CheckRequirement returns true.
/// </summary>
public class DialogRequirement
{
    public delegate bool CheckRequirementDelegate();

    public CheckRequirementDelegate doCheckRequirement;

    public DialogRequirement(CheckRequirementDelegate reqFunc)
    {
        doCheckRequirement = reqFunc;
    }

    public bool CheckRequirement()
    {
        if (doCheckRequirement == null) return true;
        else return doCheckRequirement();
    }
}
