namespace DraviBex.SharedLogic.Modules
{
}
