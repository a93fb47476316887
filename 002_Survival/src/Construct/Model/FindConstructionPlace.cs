/*
 * Signal carrying a construction uid to find a build place for.
 */
using Zenject;

namespace Construct.Model
{
  public class FindConstructionPlace : Signal<string, FindConstructionPlace> { }
}
