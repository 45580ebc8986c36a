namespace Layout;
/// <summary>
/// Which piece of a split box an element is (LayoutElement.Relation): the whole box, the first
/// piece, or a later piece. The whole box and the first piece register the box's structure
/// element for the pieces that follow.
/// </summary>
internal enum ResultKind : int
{
    None = 0,
    First = 1,
    Continuation = 2,
}
