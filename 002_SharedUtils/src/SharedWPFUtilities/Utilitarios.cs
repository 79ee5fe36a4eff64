/*
 * Declares a class whose only member, a private CreateShortcut method, has an empty body.
 */
namespace SharedWPFUtilities
{
    class Utilitarios
    {
        private void CreateShortcut()
        {
        }
    }
}
