// The clips RaphAnimationController.ChangeRaphAnimation can play.
public enum RaphAni { BrandishStart, BrandishIdle, BradishStab, BrandishEnd, Idle, InteractionStart, InteractionIdle, Laugh, RunOnFours, Unconcious, Shock, RunTransition }
