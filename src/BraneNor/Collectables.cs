namespace BraneNor.Collectables
{
}
