using System.Windows;

namespace TellaRio
{
    public partial class App : Application
    {
    }
}
