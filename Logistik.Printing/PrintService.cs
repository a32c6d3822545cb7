/*
 * Declares the printing service type, which currently has no members.
 */
namespace Logistik.Printing
{
    public class PrintService
    {
    }
}
