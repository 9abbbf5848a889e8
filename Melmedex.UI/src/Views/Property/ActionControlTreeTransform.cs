using System;

namespace Melmedex.UI.Views.Property
{
   /// <summary>
   /// Handles generating a <see cref="RootControlNode"/> (the control tree), given an existing one
   /// </summary>
   public class ActionControlTreeTransform : IControlTreeTransformation
   {
      /// <summary>
      /// Delegate that edits the tree it is given; it returns nothing.
      /// </summary>
      private Action<RootControlNode> _transform;

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="transform">Provided by consumer of this class to transform a control tree to a new one.
      /// The transformation should take place in place though.</param>
      public ActionControlTreeTransform( Action<RootControlNode> transform )
      {
         _transform = transform;
      }

      /// <summary>
      /// Create a new <see cref="RootControlNode" /> using the <param name="input"></param> (RootControlNode) as a basis
      /// </summary>
      /// <param name="input">The collection of <see cref="GroupControlNode"/></param>
      /// <returns>The new <see cref="RootControlNode"/></returns>
      public RootControlNode Transform( RootControlNode input )
      {
         // Transform in place
         _transform( input );

         // Return the result
         return input;
      }
   }
}
