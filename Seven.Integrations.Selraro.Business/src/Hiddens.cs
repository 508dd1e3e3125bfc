/*
 * Declares an empty class Hiddens with no members.
 */
namespace Seven.Integrations.Selraro.Business
{
    public class Hiddens
    {
    }
}
