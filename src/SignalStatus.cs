namespace RenreTor
{
}
