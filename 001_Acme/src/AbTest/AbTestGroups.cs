namespace Acme.AbTest
{
    /// <summary>
    /// The A/B test groups; the index of a group picks its data in AbTestManager.GetGroupData.
    /// </summary>
    public enum AbTestGroups
    {
        Control,
        Test
    }
}
