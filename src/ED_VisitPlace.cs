/// <summary>
/// Holder of the visit-a-place helpers; ED_AddBusiness imports it with `using static` and uses
/// none of its members.
/// </summary>
public static class ED_VisitPlace
{
}
